using System.Collections.Generic;

namespace Patcher
{
    /// <summary>
    /// One launcher language: its code, its name in that language, and its texts by key.
    /// </summary>
    internal sealed class LanguageDefinition
    {
        public LanguageDefinition(string code, string nativeName, Dictionary<string, string> strings)
        {
            Code = code;
            NativeName = nativeName;
            Strings = strings;
        }

        public string Code { get; private set; }
        public string NativeName { get; private set; }
        public Dictionary<string, string> Strings { get; private set; }
    }
}
