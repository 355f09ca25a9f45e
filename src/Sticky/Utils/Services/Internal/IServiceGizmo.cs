namespace Sticky.Utils.Services.Internal {
	/// <summary>
	/// Shows an object that is passed in as the topic.
	/// </summary>
	public interface IServiceGizmo {

		void Show(object topic);
	}
}
