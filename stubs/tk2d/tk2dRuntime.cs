// Stand-in for 2D Toolkit's tile-map namespace tk2dRuntime.TileMap: src only imports it, so it is empty.
namespace tk2dRuntime.TileMap
{
}
