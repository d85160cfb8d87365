/* Stand-in for the native SysToolsZipLib.dll: uncompress() of raw deflate data (zip entries), done by zlib. */
#include <string.h>
#define uncompress zlib_uncompress
#include <zlib.h>
#undef uncompress

int uncompress(unsigned char *dest, int *destLen, const unsigned char *source, int sourceLen)
{
    z_stream strm;
    int ret;

    memset(&strm, 0, sizeof(strm));
    strm.next_in = (Bytef *)source;
    strm.avail_in = (uInt)sourceLen;
    strm.next_out = dest;
    strm.avail_out = (uInt)*destLen;
    ret = inflateInit2(&strm, -MAX_WBITS);
    if (ret != Z_OK)
        return ret;
    ret = inflate(&strm, Z_FINISH);
    *destLen = (int)strm.total_out;
    inflateEnd(&strm);
    if (ret == Z_STREAM_END)
        return Z_OK;
    return ret == Z_OK ? Z_BUF_ERROR : ret;
}
