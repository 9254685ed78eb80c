/*
 * Holds an immutable pair of a stop word and its language. Both start empty and are replaced by
 * the constructor's arguments.
 */
namespace SelsaRen.Enforce.SqlServer
{
    public sealed class StopWord
    {
        private string stopWord = string.Empty;
        private string language = string.Empty;
        internal StopWord(string swVal, string lang)
        {
            stopWord = swVal;
            language = lang;
        }
        public string StopWordValue
        {
            get { return stopWord; }
        }
        public string Language
        {
            get { return language; }
        }
    }
}
