/*
 * Named codes for the kinds of value a stored property can hold. The int backing lets a code read
 * from data be cast straight to a member or compared with one.
 */
namespace OLKFileReader
{
    internal enum DataType : int
    {
        TypeString = 0x1D,
        TypeInt16 = 0x02,
        TypeInt32 = 0x03,
        TypeFloatSingle = 0x04,
        TypeFloatDouble = 0x05,
        TypeInt64 = 0x06,
        TypeTimeApp = 0x07,
        TypeInt32Error = 0x0A,
        TypeBool = 0x0B,
        TypeEmbedded = 0x0D,
        TypeUInt64 = 0x14,
        TypeString8 = 0x1E,
        TypeString16 = 0x1F,
        TypeTimeSys = 0x40,
        TypeGUID = 0x48,
        TypeId = 0x20,
        TypeNewdateTime = 0x4D
    }
}
