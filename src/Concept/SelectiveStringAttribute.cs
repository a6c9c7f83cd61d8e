using System;

namespace Brarorix.Concept
{
    /// <summary>
    /// Marks a string field whose value must be one of the names in a group of
    /// SelectiveStringTagsContainer, so the inspector can offer them as a choice.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SelectiveStringAttribute : Attribute
    {
        public string Group { get; }

        public SelectiveStringAttribute(string group)
        {
            Group = group;
        }
    }
}
