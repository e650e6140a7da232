/*
 * Identifies which comic the comic scene plays: the intro or the ending.
 */
namespace _Project.Develop.Runtime.Comics
{
    public enum ComicId
    {
        Intro,
        Ending
    }
}
