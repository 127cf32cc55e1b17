/*
 * Print scopes passed by name in the print page URL and parsed back there.
 */
namespace ZenvaVo
{
    public enum PrintType
    {
        Default,
        CurrentFolder,
        Full
    }
}
