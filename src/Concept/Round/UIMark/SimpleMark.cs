/*
 * Mark type that adds no members to UIMarkBase.
 */
namespace Brarorix.Concept.Round.UIMark
{
    public class SimpleMark : UIMarkBase
    {
    }
}
