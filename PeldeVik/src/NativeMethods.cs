/*
 * Module1's external functions, which its code calls and no source here holds: the C runtime and
 * Win32 calls, imported as free and memmove are, and the natively compiled C++ (std, JsonCpp,
 * OpenCV, CxImage, tesseract and the K12 destructors), declared as delete is. They are declarations
 * only: nothing here is implemented, and the managed Detecter does not reach them.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    // C runtime (msvcrt, cdecl) and Win32 (stdcall). free takes a uint where CxMemFile holds its
    // buffer as one, and realloc likewise.
    [DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* malloc(uint p0);

    /// <summary>
    /// realloc returns the address of the resized block, which may differ from the first argument.
    /// After a non-null result the old address must not be used again. After a null result the old
    /// block stays allocated and unchanged. A new size of zero is implementation-defined in C, so
    /// its result should not be relied on.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "realloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* realloc(uint p0, uint p1);

    /// <summary>
    /// free does nothing when given a zero address, so callers need not test before releasing.
    /// Freeing the same nonzero address twice, or one not obtained from this runtime's malloc or
    /// realloc, is undefined behavior.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void free(uint p0);

    /// <summary>
    /// _mbslen counts characters, not bytes, up to the terminating zero. Under a double-byte code
    /// page a lead byte and its trail byte count as one, so six bytes holding three two-byte
    /// characters give 3.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "_mbslen", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint _mbslen(byte* p0);

    /// <summary>
    /// _mbsnbcpy copies at most p2 bytes from p1 to p0 and returns p0. When the source is p2 bytes
    /// or longer, it writes no terminating zero: with a count of 4 and source "abcdef", p0 holds
    /// "abcd" unterminated. A caller needing a terminated result must leave room and write the zero
    /// itself.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "_mbsnbcpy", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe byte* _mbsnbcpy(byte* p0, byte* p1, uint p2);

    /// <summary>
    /// fgetc returns the next byte as 0 to 255, or EOF (-1) at end of file or on error. The int
    /// result is what lets a 0xFF byte come back as 255 and stay distinct from -1.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "fgetc", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int fgetc(_iobuf* p0);

    /// <summary>
    /// fputc writes only the low byte of p0 and returns it as an unsigned value, or EOF on error.
    /// For example, fputc(0x141, f) writes 0x41 and returns 65.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "fputc", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int fputc(int p0, _iobuf* p1);

    /// <summary>
    /// ungetc pushes one byte back so the next read of the same stream returns it. Pushing EOF is
    /// refused and returns EOF, and only one pushed-back byte is guaranteed before a read.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "ungetc", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int ungetc(int p0, _iobuf* p1);

    /// <summary>
    /// CoCreateGuid fills the structure at p0 and returns an HRESULT, zero on success. SetLastError
    /// also makes the marshaler save the thread's last error, but the HRESULT is the result to
    /// test.
    /// </summary>
    [DllImport("ole32.dll", EntryPoint = "CoCreateGuid", CallingConvention = CallingConvention.StdCall, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int CoCreateGuid(_GUID* p0);

    /// <summary>
    /// DrawTextA reads p1 as ANSI bytes in the system code page, and a count of -1 in p2 means the
    /// text runs to its terminating zero. It returns the text height, or zero on failure. The
    /// rectangle at p3 may be rewritten when the flags in p4 ask for it to be computed.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "DrawTextA", CallingConvention = CallingConvention.StdCall, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int DrawTextA(HDC__* p0, sbyte* p1, int p2, tagRECT* p3, uint p4);

    /// <summary>
    /// GetObjectA writes a description of GDI object p0 into the p1-byte buffer at p2 and returns
    /// the bytes written. With a null buffer it returns the size needed instead, and zero means
    /// failure.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "GetObjectA", CallingConvention = CallingConvention.StdCall, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int GetObjectA(void* p0, int p1, void* p2);

    /// <summary>
    /// SetStretchBltMode returns the previous mode, or zero on failure, so a caller can restore the
    /// device context afterwards. The mode decides how rows and columns are dropped or blended when
    /// StretchDIBits shrinks an image.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SetStretchBltMode", CallingConvention = CallingConvention.StdCall, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int SetStretchBltMode(HDC__* p0, int p1);

    /// <summary>
    /// StretchDIBits scales source rectangle p5, p6, p7, p8 of a device-independent bitmap into
    /// destination rectangle p1, p2, p3, p4 on p0. p9 and p10 carry the pixel bits and the bitmap
    /// header, p11 selects RGB or palette-index colors, and p12 is the raster operation. When a
    /// source and destination dimension differ in sign, the image is mirrored on that axis. The
    /// result counts the scan lines copied.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "StretchDIBits", CallingConvention = CallingConvention.StdCall, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int StretchDIBits(HDC__* p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, uint p11, uint p12);

    // Allocation: operator new, which pairs with delete, and the allocator pair that the containers use.
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* @new(uint p0);

    /// <summary>
    /// Unlike the DllImport entries, these name no library, entry point or calling convention, and
    /// PreserveSig keeps each native return value as declared instead of turning it into an
    /// exception. The U1 bool crosses as one byte, matching C++ bool rather than the four-byte
    /// default.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* cnd(uint p0, uint p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    /// <summary>
    /// cne takes a void pointer, which any typed pointer converts to implicitly in unsafe code.
    /// Going the other way, the void pointer from cnd needs an explicit cast before typed use.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void cne(void* p0, uint p1, uint p2);

    // CxImage: layers, rotation and the overloads that the rectangle forms forward to.
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe CxImage* dcp(CxImage* p0, int p1);

    /// <summary>
    /// dhy, dhz and die share one signature, a CxImage pointer and an int, so only the name decides
    /// which native code runs. Without U1 on the result, the marshaler would read four bytes and
    /// could take stray upper bits as true.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dhy(CxImage* p0, int p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dhz(CxImage* p0, int p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool die(CxImage* p0, int p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dik(CxImage* p0, int p1, int p2, int p3, int p4, CxImage* p5);

    /// <summary>
    /// tagRGBQUAD goes by value as four bytes ordered blue, green, red, reserved, so pure red is
    /// the bytes 0, 0, 255, 0. Apart from it, dim matches dik: four ints between the leading image
    /// and a second CxImage pointer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dim(CxImage* p0, int p1, int p2, int p3, int p4, tagRGBQUAD p5, CxImage* p6);

    /// <summary>
    /// djj takes a device context, four ints, a tagRECT pointer and two bools that each cross as
    /// one byte, 0 or 1. djl takes only the context and four ints.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int djj(CxImage* p0, HDC__* p1, int p2, int p3, int p4, int p5, tagRECT* p6, [MarshalAs(UnmanagedType.U1)] bool p7, [MarshalAs(UnmanagedType.U1)] bool p8);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int djl(CxImage* p0, HDC__* p1, int p2, int p3, int p4, int p5);

    // std::string and the streams.
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.df* dlt(std.df* p0, sbyte* p1, uint p2);

    /// <summary>
    /// The two dlt forms are told apart by the second argument's type and the number of uints that
    /// follow. A non-constant int does not convert implicitly to uint and needs a cast. A constant
    /// such as 5 converts, while -1 is rejected at compile time.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.df* dlt(std.df* p0, std.df* p1, uint p2, uint p3);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void dls(std.df* p0, [MarshalAs(UnmanagedType.U1)] bool p1, int p2);

    /// <summary>
    /// dvi's sbyte pointer gets no marshaling, so a C# string cannot go there directly. Its bytes
    /// must be produced and pinned with fixed, and passed with an unsigned count.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.df* dvi(std.df* p0, uint p1, sbyte* p2, uint p3);

    /// <summary>
    /// The final sbyte is C++'s signed one-byte char. A C# char does not convert to it implicitly,
    /// so (sbyte)'A' or the constant 65 is needed, and a constant above 127 such as 200 fails to
    /// compile.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void dqd(std.df* p0, uint p1, sbyte p2);

    /// <summary>
    /// dqh's three forms differ in parameter types: a uint and an sbyte, an sbyte pointer and a
    /// uint, or a std.df pointer and two uints. For example, dqh(s, 3u, (sbyte)65) binds the first
    /// form and dqh(s, text, 3u) the second.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.df* dqh(std.df* p0, uint p1, sbyte p2);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.df* dqh(std.df* p0, sbyte* p1, uint p2);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.df* dqh(std.df* p0, std.df* p1, uint p2, uint p3);

    /// <summary>
    /// emc takes three std.df pointers plus a pointer of another std type and returns the first
    /// type. emh, ghf, ghh and ghm share that three-plus-one shape.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.df* emc(std.df* p0, std.df* p1, std.df* p2, std.wr* p3);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.rp* icm(std.rp* p0, std.df* p1, sbyte p2);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void icu(std.wk* p0, std.df* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void dws(std.rp._Sentry_base* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void esk(std.yj* p0);

    /// <summary>
    /// The two eut forms differ in first parameter, int against std.ro pointer. Only the int form
    /// returns a value, so assigning eut's result compiles only with an int first argument.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int eut(int p0, sbyte p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void eut(std.ro* p0, int p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void eux(int p0, std.df* p1);

    /// <summary>
    /// The hvt forms differ only in the second parameter, chosen by the argument's static type: 3
    /// picks int, 3u picks uint, 3f picks float, true picks bool. A byte, short, ushort or char
    /// goes to int, and a double matches no form. A long goes to float, losing precision: 16777217L
    /// arrives as 16777216.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hvt(std.ro* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hvt(std.ro* p0, float p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hvt(std.ro* p0, uint p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hvt(std.ro* p0, int p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ful(std.afe* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fvn(std.asi* p0);

    // JsonCpp: Reader, Value, PathArgument and the map and deque internals behind them.
    // epp has two forms because eob and eoz hand it different first iterators.
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dod(Json.Reader* p0, sbyte* p1, sbyte* p2, Json.Value* p3, [MarshalAs(UnmanagedType.U1)] bool p4);

    /// <summary>
    /// The Token pointer can come from a local struct with &amp;. A Token inside a class instance
    /// or array must be pinned with fixed for the whole call.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void doh(Json.Reader* p0, Json.Reader.Token* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void dox(Json.Reader* p0, std.df* p1, Json.Reader.Token* p2, int p3);

    /// <summary>
    /// The TokenType enum crosses by value as its underlying integer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dpa(Json.Reader* p0, Json.Reader.TokenType p1);

    /// <summary>
    /// doy takes two ErrorInfo pointers of one type, and its declaration shows no read or written
    /// side, so argument order at each call is the only guide.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void doy(Json.Reader.ErrorInfo* p0, Json.Reader.ErrorInfo* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void dxk(std.vt* p0, Json.Reader.ErrorInfo* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe Json.Value** drb(std.uz* p0);

    /// <summary>
    /// drd takes the same std.uz pointer type as drb plus a Json.Value pointer-to-pointer, the type
    /// drb returns, so drb's result passes to drd without a cast.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void drd(std.uz* p0, Json.Value** p1);

    /// <summary>
    /// drf, drh and duf share one signature, a std.va pointer to nothing, so calls differ by name
    /// alone.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void drf(std.va* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void drh(std.va* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void duf(std.va* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe Json.Value** dtd(std.vm* p0);

    /// <summary>
    /// dyh takes and returns nothing, so it can act only on state reached outside its arguments.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void dyh();

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dzi(Json.Value.CZString* p0, Json.Value.CZString* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dzj(Json.Value.CZString* p0, Json.Value.CZString* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void dzs(Json.Value* p0, Json.Value* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool dzw(Json.Value* p0, Json.Value* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool eaa(Json.Value* p0, Json.Value* p1);

    /// <summary>
    /// eaj returns a uint, and casting a large value to int wraps unchecked: 3000000000u becomes
    /// -1294967296, which is why a conversion for indexing should be checked.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint eaj(Json.Value* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe Json.Value* eaq(Json.Value* p0, sbyte* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe Json.Value* icr(Json.Value* p0, sbyte* p1);

    /// <summary>
    /// CommentPlacement crosses by value as its underlying integer, and the bool result as one
    /// byte.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool ebi(Json.Value* p0, Json.CommentPlacement p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ecg(int p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ebn(Json.PathArgument* p0, Json.PathArgument* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void iea(Json.PathArgument* p0, Json.PathArgument* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe Json.PathArgument* emh(Json.PathArgument* p0, Json.PathArgument* p1, Json.PathArgument* p2, std.xb* p3);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void eap(std.wj* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void edo(std.wg* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void edp(std.wg* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.wt* ein(std.ww* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.wt* emu(std.ww* p0, std.wj* p1);

    /// <summary>
    /// std.wb goes by value, so the call receives a copy, and changes the native side makes to it
    /// never reach the caller's variable.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void emv(std.wd* p0, std.wc* p1, std.wb p2, std.wj* p3, std.wt* p4);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool epp(std.wb p0, std.wg p1, std.wg p2, std.wf* p3);

    /// <summary>
    /// A call picks its epp form by the first argument's static type, std.wb or std.wg. All three
    /// struct arguments go by value, so epp's changes to them never reach the caller's copies.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool epp(std.wg p0, std.wg p1, std.wg p2, std.wf* p3);

    // OpenCV, cvflann and tesseract, with the vectors that hold their types.
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* ffa(std.afy* p0, uint p1, int p2);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ffy(cv.acp* p0, cv.acp* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hlq(cv.acp* p0, cv.acp* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fqi(cv.detail.CameraParams* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hwz(cv.detail.CameraParams* p0, cv.detail.CameraParams* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe uint frf(cv.Mat* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void ifv(cv.Mat* p0, cv.Mat* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void fxc(std.aen* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe cv.alq* ghf(cv.alq* p0, cv.alq* p1, cv.alq* p2, std.ass* p3);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe cv.aln* ghh(cv.aln* p0, cv.aln* p1, cv.aln* p2, std.asv* p3);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe cv.abp* ghm(cv.abp* p0, cv.abp* p1, cv.abp* p2, std.asz* p3);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gno(std.asm* p0, std.asm* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gvq(std.avl* p0, std.avl* p1);

    /// <summary>
    /// gxj, gyb, gyj and gym each pair a pointer with a uint, so an int count needs a cast. A
    /// negative one wraps unchecked: (uint)-1 becomes 4294967295.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gxj(std.avl* p0, uint p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gyb(std.avm* p0, uint p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gyj(std.aem* p0, uint p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gym(std.aen* p0, uint p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hmh(std.avk* p0, std.avk* p1);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hnn(std.aws* p0);

    /// <summary>
    /// A float passes to hxh's double exactly. A double passed to hyz or hzi needs an explicit cast
    /// that rounds to the nearest float, so 16777217.0 arrives as 16777216.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int hxh(double p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int hyz(float p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int hzi(float p0);

    /// <summary>
    /// hms takes two unmarshaled sbyte pointers, OcrEngineMode by value as its underlying integer,
    /// four ints and a one-byte bool, and returns an int.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe int hms(tesseract.TessBaseAPI* p0, sbyte* p1, sbyte* p2, tesseract.OcrEngineMode p3, int p4, int p5, int p6, int p7, [MarshalAs(UnmanagedType.U1)] bool p8);

    // The destructors of the detector classes that Detecter releases.
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gmi(K12FeatureDetecter* p0);

    /// <summary>
    /// gup takes a K12FeatureDetecter_QT pointer, a type distinct from gmi's K12FeatureDetecter
    /// despite the shared prefix, so each object must go to the call declared for its own type.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void gup(K12FeatureDetecter_QT* p0);

    /// <summary>
    /// C# gives no implicit conversion between distinct struct pointer types, only to void*, so a
    /// K12TemplateMaker pointer cannot reach gmi or gup without an explicit cast.
    /// </summary>
    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void hmv(K12TemplateMaker* p0);
}
