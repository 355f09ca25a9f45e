// Part of the stand-in for the Spine runtime: a page of a texture atlas, which a TextureLoader loads
// (no atlas is loaded here).
namespace Spine {
	public class AtlasPage {
	}
}
