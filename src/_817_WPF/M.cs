
namespace _817_WPF
{
    /// <summary>
    /// Wird von PageMenüMessparameter und PageMenüKorrekturen mit "using static" eingebunden; hat keine Member.
    /// </summary>
    public static class M
    {

    }
}
