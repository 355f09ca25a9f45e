/*
 * Pairs loading the texture for an atlas page from a path with unloading that texture object.
 */
namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}
}
