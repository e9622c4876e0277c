using System;

namespace Core.UI
{
    /// <summary>
    /// An emoji players can send, found by its tag.
    /// </summary>
    [Serializable]
    public struct EmojiInfo
    {
        public string m_tag;
    }
}
