/*
 * Reader kind numbered 0 to 2: IButton, Wiegand, Wiegand44.
 */
namespace SolsaRio.Enums
{
    public enum ReaderType
    {
        IButton,
        Wiegand,
        Wiegand44
    }
}
