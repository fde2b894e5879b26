/*
 * Pairs a display name with a language code, and ToString shows the name.
 */
namespace VALSANEX.CheckIn.Localization
{
    public struct Language
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
