/* Stand-in for the native ViKey USB-dongle library that 013's SoftDog calls (DllImport "ViKey").
   The dongle is a device that can't be had here: this library finds none, so every caller takes
   its "no dongle" path. It holds no key and reads no data. Built by scripts/site-start.sh. */
#define VIKEY_ERROR_NO_VIKEY 0xA0100001u

/* SoftDog.FindDog (and ReadData, before anything else): how many dongles are plugged in. */
unsigned int VikeyFind(unsigned int *pdwCount)
{
    *pdwCount = 0;
    return VIKEY_ERROR_NO_VIKEY;
}
