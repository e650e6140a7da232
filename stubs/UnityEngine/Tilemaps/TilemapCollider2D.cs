// Stand-in for Unity's tilemap module (UnityEngine.Tilemaps): TilemapCollider2D. No tilemaps are built in the stand-in
// (level ground is made of plain colliders), so a tilemap collider never has pending tile changes. It is a plain
// Behaviour here, not one of the stand-in physics' colliders, so it adds no shape to the physics world.
namespace UnityEngine.Tilemaps
{
    public class TilemapCollider2D : Behaviour
    {
        public bool hasTilemapChanges => false;

        public void ProcessTilemapChanges()
        {
        }
    }
}
