namespace Client.UI
{
    /// <summary>
    /// Information about an object
    /// </summary>
    public class ObjectInfo
    {
        /// <summary>
        /// Both flags default to false, so a caller passing only handle, type and index gets a live
        /// object that is not a type wrapper.
        /// </summary>
        public ObjectInfo(string inHandle, string inObjectType, int inIndex, bool inbWasDestroyed = false, bool inbIsTypeNode = false)
        {
            Handle = inHandle;
            ObjectType = inObjectType;
            WasDestroyed = inbWasDestroyed;
            IsTypeNode = inbIsTypeNode;
            OriginalIndex = inIndex;
        }

        public string Handle { get; set; }

        // was this object destroyed?
        public bool WasDestroyed { get; set; }

        // is this item just a type wrapper
        public bool IsTypeNode { get; set; }

        // the object's type
        public string ObjectType { get; set; }

        // position of the object in the capture
        public int OriginalIndex { get; set; }
    }
}
