// Stand-ins for namespaces of outside libraries that the program only names in `using` lines
// (nothing from them is used):
//   FT260LIB                                  FTDI's FT260 USB-HID bridge library
//   HidDevLib                                 an HID device helper library
//   SMCloudServices, SMCloudServicesSolution  Star Micronics' SMCloudServices
//   StarIO_Extension                          Star Micronics' StarIO Extension (src/StarPRNTSDK)
//   CD                                        an unknown library of the maker
// A namespace exists only with a type in it, hence one empty internal placeholder class in each.

namespace FT260LIB
{
    internal class Placeholder { }
}

namespace HidDevLib
{
    internal class Placeholder { }
}

namespace SMCloudServices
{
    internal class Placeholder { }
}

namespace SMCloudServicesSolution
{
    internal class Placeholder { }
}

namespace StarIO_Extension
{
    internal class Placeholder { }
}

namespace CD
{
    internal class Placeholder { }
}
