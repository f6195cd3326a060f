namespace Language
{
    /// <summary>
    /// A language the game is shown in. Name is also the Resources folder of that language's
    /// files, e.g. "English/Task".
    /// </summary>
    public class LanguageInfo
    {
        public string Name { get; private set; }

        public LanguageInfo(string name)
        {
            Name = name;
        }
    }
}
