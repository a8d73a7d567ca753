/// <summary>
/// A puzzle element the player can interact with, such as PillarOfFire.
/// </summary>
public interface PuzzleInteractibleInterface
{
    void Interact();
}
