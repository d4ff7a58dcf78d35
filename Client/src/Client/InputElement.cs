/*
 * Immutable description of an input element: a name, a component count and a description, all set
 * only by the constructor.
 */
using System;

namespace Client
{
    public class InputElement
    {
        public InputElement(String name, int componentCount, String description)
        {
            Name = name;
            ComponentCount = componentCount;
            Description = description;
        }

        public String Name { get; private set; }
        public int ComponentCount { get; private set; }
        public String Description { get; private set; }
    }
}
