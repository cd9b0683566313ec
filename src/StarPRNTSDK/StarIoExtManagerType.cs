/*
 * Three manager modes with fixed values 0 to 2; a default value is Standard.
 */
using StarIO_Extension;

namespace StarPRNTSDK
{
    public enum StarIoExtManagerType
    {
        Standard = 0,
        WithBarcodeReader = 1,
        OnlyBarcodeReader = 2
    }
}
