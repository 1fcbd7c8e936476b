/*
 * Low-level pointer helpers that work on raw memory at fixed byte offsets. They read and write
 * counters and pointers inside opaque structs, copy pointer ranges with memmove, and pass
 * allocation requests to cnd and cne with element sizes of 4, 8 or 40 bytes. They also build
 * JsonCpp values, iterators and keys in place. Most take a raw self pointer and return self, a
 * field address or the argument unchanged, so calls can be chained. The Json.Value helpers share
 * one layout: the payload at offset 0, a type code in the low byte of the word at offset 8, and a
 * word at offset 12 that every constructor clears.
 */
#pragma warning disable CS1591
#pragma warning disable CS0626
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

#region PeldeVikUnsafe

internal partial class Module1
{
    /// <summary>
    /// free is imported from msvcrt with the cdecl convention; dyf is its only caller here.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void free(void* p0);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void delete(void* p0);

    /// <summary>
    /// memmove is imported from msvcrt. Every range copy below goes through it with a byte count,
    /// and it handles overlapping source and destination.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "memmove", CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    [SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    internal static extern unsafe void delete(void* p0, uint p1);

    /// <summary>
    /// Decrements the count word at offset 16; when that reaches zero the word at offset 12 is also
    /// reset to 0, so both end at zero together. Example: count 1 and offset-12 word 5 become count
    /// 0 and offset-12 word 0.
    /// </summary>
    internal static unsafe void dra(std.uz* self)
    {
        --*(int*)((byte*)self + 16);
        if ((*(int*)((byte*)self + 16)) == 0)
            *(int*)((byte*)self + 12) = 0;
    }

    /// <summary>
    /// U1 marshalling returns the bool as one byte. drc is true exactly when the offset-16 word
    /// that dra decrements is zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool drc(std.uz* self)
    {
        return (*(int*)((byte*)self + 16)) == 0;
    }

    internal static unsafe void dri(std.dk* self, std.sd* _Al)
    {
    }

    /// <summary>
    /// Reads the same offset-16 word as an unsigned count, so a negative stored value would come
    /// back as a large uint.
    /// </summary>
    internal static unsafe uint drj(std.df* self)
    {
        return (uint)(*(int*)((byte*)self + 16));
    }

    /// <summary>
    /// Forwards to the four-argument dlt with start 0 and count 4294967295 (uint.MaxValue), so all
    /// of _Right is taken whatever its length.
    /// </summary>
    internal static unsafe std.df* dlt(std.df* self, std.df* _Right)
    {
        return dlt(self, _Right, 0, 4294967295);
    }

    /// <summary>
    /// Moves _Right's contents into self, choosing the branch by the word at offset 20 of _Right.
    /// Below 16, the bytes sit in the object itself, so (offset-16 word) + 1 bytes are copied. At
    /// 16 or more, only the first word, a pointer, moves and is then zeroed in _Right, leaving one
    /// holder. Example: offset-16 word 5 and offset-20 word 15 copy 6 bytes.
    /// </summary>
    internal static unsafe void drk(std.df* self, std.df* _Right)
    {
        if ((uint)(*(int*)((byte*)_Right + 20)) < 16)
        {
            // The +1 copies one byte past the count; cap is 0 only when the count word is -1, and
            // that case is skipped.
            uint cap = (uint)((*(int*)((byte*)_Right + 16)) + 1);
            if (cap != 0)
                memmove(self, _Right, cap);
        }
        else
        {
            if (self != null)
                *(int*)self = *(int*)_Right;
            *(int*)_Right = 0;
        }
        *(int*)((byte*)self + 16) = *(int*)((byte*)_Right + 16);
        *(int*)((byte*)self + 20) = *(int*)((byte*)_Right + 20);
        // _Right goes to dls only after all its words have been read; calling it earlier would
        // copy whatever dls leaves behind.
        dls(_Right, false, 0);
    }

    internal static unsafe void drl(std.vi* self)
    {
    }

    internal static unsafe void drm(std.vj* self)
    {
    }

    internal static unsafe void drn(std.vk* self)
    {
    }

    internal static unsafe void dro(std.vb* self)
    {
    }

    internal static unsafe void drp(std.vl* self)
    {
    }

    internal static unsafe void drq(std.vm* self)
    {
    }

    /// <summary>
    /// Casts without moving the address, so the returned view starts at self's first byte; the
    /// other single-cast helpers below (drs, icd, icf, icg, ice, dtb, dtc and so on) do the same.
    /// </summary>
    internal static unsafe std.vb* drr(std.vi* self)
    {
        return (std.vb*)(self);
    }

    internal static unsafe std.vc* drs(std.vi* self)
    {
        return (std.vc*)(self);
    }

    /// <summary>
    /// Copies only the first word of _Pdeque into self; a null _Pdeque leaves self unchanged.
    /// </summary>
    internal static unsafe void drt(std.uy* self, std.vb* _Pdeque)
    {
        if (_Pdeque != null)
            *(int*)self = *(int*)_Pdeque;
    }

    internal static unsafe void dru(std.uy* self, std.uy* other)
    {
    }

    /// <summary>
    /// Hands the block back to cne with 4-byte elements, the same element size drw passes to cnd
    /// when it obtains such blocks.
    /// </summary>
    internal static unsafe void drv(std.vn* self, Json.Reader.ErrorInfo** _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 4);
    }

    internal static unsafe Json.Reader.ErrorInfo** drw(std.vn* self, uint _Count)
    {
        // Requests _Count elements of 4 bytes from cnd, passing the true flag on unchanged.
        return (Json.Reader.ErrorInfo**)(cnd(_Count, 4, true));
    }

    /// <summary>
    /// ErrorInfo objects use a 40-byte element size here, as in dsu and dtp.
    /// </summary>
    internal static unsafe void drx(std.vc* self, Json.Reader.ErrorInfo* _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 40);
    }

    internal static unsafe std.vb* icd(std.vg* self)
    {
        return (std.vb*)(self);
    }

    /// <summary>
    /// Releases the single 8-byte block addressed by the first word, then zeroes that word so self
    /// no longer points at released memory; dsl does the same for std.vh.
    /// </summary>
    internal static unsafe void dry(std.vg* self)
    {
        cne(*(void**)self, 1, 8);
        *(int*)self = 0;
    }

    /// <summary>
    /// Reinterprets self as std.vm and returns whatever dtd gives back.
    /// </summary>
    internal static unsafe Json.Value** dsb(std.vk* self)
    {
        return dtd((std.vm*)(self));
    }

    internal static unsafe void dsc(std.vo* self, Json.Value*** _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 4);
    }

    internal static unsafe void dsd(std.vp* self, Json.Value** _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 4);
    }

    internal static unsafe Json.Value** dse(std.vp* self, uint _Count)
    {
        return (Json.Value**)(cnd(_Count, 4, true));
    }

    /// <summary>
    /// dsf and ich both return the address of the offset-16 word, so writes through either change
    /// the same field; dsg, dsh and dsi expose offsets 12, 8 and 4.
    /// </summary>
    internal static unsafe uint* dsf(std.vh* self)
    {
        return (uint*)((byte*)self + 16);
    }

    internal static unsafe uint* ich(std.vh* self)
    {
        return (uint*)((byte*)self + 16);
    }

    internal static unsafe uint* dsg(std.vh* self)
    {
        return (uint*)((byte*)self + 12);
    }

    internal static unsafe uint* dsh(std.vh* self)
    {
        return (uint*)((byte*)self + 8);
    }

    /// <summary>
    /// Returns the address of the pointer field at offset 4, not the pointer it holds.
    /// </summary>
    internal static unsafe Json.Value**** dsi(std.vh* self)
    {
        return (Json.Value****)((byte*)self + 4);
    }

    internal static unsafe std.vp* dsj(std.vh* self)
    {
        return (std.vp*)(self);
    }

    internal static unsafe void dsk(std.vh* self)
    {
    }

    internal static unsafe void dsl(std.vh* self)
    {
        cne(*(void**)self, 1, 8);
        *(int*)self = 0;
    }

    /// <summary>
    /// Maps a byte offset to a slot. _Off &gt;&gt; 2 converts bytes to 4-byte slots, and the mask
    /// (offset-8 word - 1) wraps the result, which is a true remainder only when that word is a
    /// power of two. Example: word 8 and _Off 37 give 37 &gt;&gt; 2 = 9, then 7 &amp; 9 = 1. A zero
    /// word gives mask 0xFFFFFFFF and no wrap.
    /// </summary>
    internal static unsafe uint dsn(std.vh* self, uint _Off)
    {
        return (((uint)((((uint)(*(int*)((byte*)self + 8)) - 1))) & (uint)(((uint)(_Off >> 2)))));
    }

    /// <summary>
    /// Same zero test on the offset-16 word as drc, applied to std.va.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dsr(std.va* self)
    {
        return (*(int*)((byte*)self + 16)) == 0;
    }

    /// <summary>
    /// Returns a fixed constant whatever self holds; dta, dtq and dtx return the same one, while
    /// dtm, dtu, dtw and dty share another.
    /// </summary>
    internal static unsafe uint dss(std.va* self)
    {
        return 107374182;
    }

    internal static unsafe Json.Reader.ErrorInfo* dsu(std.vt* self, uint _Count)
    {
        return (Json.Reader.ErrorInfo*)(cnd(_Count, 40, true));
    }

    internal static unsafe std.vb* icf(std.vi* self)
    {
        return (std.vb*)(self);
    }

    internal static unsafe Json.Reader.ErrorInfo** dsy(std.vu* self, uint _Count)
    {
        return (Json.Reader.ErrorInfo**)(cnd(_Count, 4, true));
    }

    internal static unsafe void dsz(std.vu* self, Json.Reader.ErrorInfo** _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 4);
    }

    internal static unsafe uint dta(std.vc* self, std._Nil nil)
    {
        return 107374182;
    }

    internal static unsafe std.vc* ice(std.vg* self)
    {
        return (std.vc*)(self);
    }

    internal static unsafe std._Container_proxy** dtb(std.vg* self)
    {
        return (std._Container_proxy**)(self);
    }

    internal static unsafe std.vp* dtc(std.vj* self)
    {
        return (std.vp*)(self);
    }

    /// <summary>
    /// Subtracts _Off from the offset-8 word and returns self for chaining; dts adds instead, and a
    /// negative _Off reverses either one.
    /// </summary>
    internal static unsafe std.vk* dte(std.vk* self, int _Off)
    {
        *(int*)((byte*)self + 8) -= _Off;
        return self;
    }

    /// <summary>
    /// Same slot mapping as dsn, applied to std.vl.
    /// </summary>
    internal static unsafe uint dtf(std.vl* self, uint _Off)
    {
        return (((uint)((((uint)(*(int*)((byte*)self + 8)) - 1))) & (uint)(((uint)(_Off >> 2)))));
    }

    internal static unsafe Json.Value*** dtg(std.vo* self, uint _Count)
    {
        return (Json.Value***)(cnd(_Count, 4, true));
    }

    internal static unsafe void dth(std.vv* self, Json.Value*** _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 4);
    }

    internal static unsafe std.vl* dti(std.vh* self)
    {
        return (std.vl*)(self);
    }

    internal static unsafe std.vl* ick(std.vh* self)
    {
        return (std.vl*)(self);
    }

    internal static unsafe std._Container_proxy** dtj(std.vh* self)
    {
        return (std._Container_proxy**)(self);
    }

    internal static unsafe uint dtm(std.uz* self)
    {
        return 1073741823;
    }

    internal static unsafe Json.Value** dtn(std.vw* self, uint _Count)
    {
        return (Json.Value**)(cnd(_Count, 4, true));
    }

    internal static unsafe void dto(std.vw* self, Json.Value** _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 4);
    }

    internal static unsafe void dtp(std.vt* self, Json.Reader.ErrorInfo* _Ptr, uint _Count)
    {
        cne(_Ptr, _Count, 40);
    }

    internal static unsafe std.vc* icg(std.vi* self)
    {
        return (std.vc*)(self);
    }

    internal static unsafe uint dtq(std.vt* _Al)
    {
        return 107374182;
    }

    internal static unsafe std.vl* dtr(std.vj* self)
    {
        return (std.vl*)(self);
    }

    internal static unsafe std.vl* icl(std.vj* self)
    {
        return (std.vl*)(self);
    }

    internal static unsafe std.vk* dts(std.vk* self, int _Off)
    {
        *(int*)((byte*)self + 8) += _Off;
        return self;
    }

    internal static unsafe Json.Value*** dtt(std.vv* self, uint _Count)
    {
        return (Json.Value***)(cnd(_Count, 4, true));
    }

    internal static unsafe uint dtu(std.vp* self, std._Nil nil)
    {
        return 1073741823;
    }

    internal static unsafe std.vp* ici(std.vh* self)
    {
        return (std.vp*)(self);
    }

    internal static unsafe std.vp* icj(std.vj* self)
    {
        return (std.vp*)(self);
    }

    /// <summary>
    /// Like drt, copies the first word only when _Pdeque is non-null.
    /// </summary>
    internal static unsafe void dtv(std.vm* self, std.vl* _Pdeque)
    {
        if (_Pdeque != null)
            *(int*)self = *(int*)_Pdeque;
    }

    internal static unsafe uint dtw(std.vw* _Al)
    {
        return 1073741823;
    }

    internal static unsafe uint dtx(std.vt* self)
    {
        return 107374182;
    }

    internal static unsafe uint dty(std.vw* self)
    {
        return 1073741823;
    }

    /// <summary>
    /// Passes stream, target and delimiter to icm and casts its result back to std.rp*.
    /// </summary>
    internal static unsafe std.rp* dtz(std.rp* _Istr, std.df* _Str, sbyte _Delim)
    {
        return (std.rp*)(icm(_Istr, _Str, _Delim));
    }

    /// <summary>
    /// Identity helpers like this one return their argument unchanged and copy nothing.
    /// </summary>
    internal static unsafe Json.Value** duc(Json.Value** _Arg)
    {
        return _Arg;
    }

    internal static unsafe Json.Reader.ErrorInfo* dud(Json.Reader.ErrorInfo* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Copy-builds an ErrorInfo in place at _Ptr from _Val through doy. A null _Ptr sets
    /// constructed and returns, so nothing is built or released. constructed is set only after doy
    /// returns, so the finally block deletes _Ptr only when doy exits by an exception. dvr and dwx
    /// repeat this pattern.
    /// </summary>
    internal static unsafe void due(std.vc* self, Json.Reader.ErrorInfo* _Ptr, Json.Reader.ErrorInfo* _Val)
    {
        void* storage = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            doy(_Ptr, _Val);
            constructed = true;
        }
        finally
        {
            if (!(constructed))
                delete(storage, _Ptr);
        }
    }

    /// <summary>
    /// Always returns false whatever is passed; dvt always returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dug(std.sd* _Left, std.sd* _Right)
    {
        return false;
    }

    internal static unsafe std.df* duh(std.df* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vo* duj(std.vo* self, std.vp* _Right)
    {
        return self;
    }

    internal static unsafe Json.Value*** duk(Json.Value*** _Val)
    {
        return _Val;
    }

    internal static unsafe void dul(std.vp* self, Json.Value*** _Ptr)
    {
    }

    internal static unsafe Json.Value** dum(Json.Value** _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void dun(std.vp* self, Json.Value** _Ptr)
    {
    }

    internal static unsafe Json.Value** duo(Json.Value** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Writes one 32-bit word, the pointer value, from _Val into _Ptr; a null _Ptr skips the write.
    /// dvy and dxb behave the same.
    /// </summary>
    internal static unsafe void dup(std.vp* self, Json.Value** _Ptr, Json.Value** _Val)
    {
        if (_Ptr != null)
            *(int*)_Ptr = *(int*)_Val;
    }

    internal static unsafe std.vn* duq(std.vn* self, std.vc* _Right)
    {
        return self;
    }

    internal static unsafe Json.Reader.ErrorInfo** dur(Json.Reader.ErrorInfo** _Val)
    {
        return _Val;
    }

    internal static unsafe void dus(std.vc* self, Json.Reader.ErrorInfo** _Ptr)
    {
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest as raw bytes and returns the end of the copy, using the byte
    /// distance as the count. Example: three 4-byte pointers span 12 bytes, so 12 bytes move and
    /// _Dest + 12 comes back; an empty range moves nothing and returns _Dest. dvb, dwd, dwl, dxe,
    /// dxh, dxl and dxm work the same way.
    /// </summary>
    internal static unsafe Json.Reader.ErrorInfo** dut(Json.Reader.ErrorInfo** _First, Json.Reader.ErrorInfo** _Last, Json.Reader.ErrorInfo** _Dest, std.vn* _Al)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Reader.ErrorInfo**)(((byte*)_Dest + count));
    }

    internal static unsafe void duv(Json.Reader.ErrorInfo** _First, Json.Reader.ErrorInfo** _Last, std.vn* _Al)
    {
    }

    internal static unsafe void dux(std.sd* _Left, std.sd* _Right)
    {
    }

    internal static unsafe std.dx* duy(std.dx* self, std.vc* _Right)
    {
        return self;
    }

    internal static unsafe std.dx* duz(std.dx* self, std.vp* _Right)
    {
        return self;
    }

    internal static unsafe Json.Value*** dvb(Json.Value*** _First, Json.Value*** _Last, Json.Value*** _Dest, std.vo* _Al)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Value***)(((byte*)_Dest + count));
    }

    internal static unsafe void dvd(Json.Value*** _First, Json.Value*** _Last, std.vo* _Al)
    {
    }

    internal static unsafe std.vc* dvf(std.vc* self)
    {
        return self;
    }

    internal static unsafe std.vp* dvh(std.vp* self)
    {
        return self;
    }

    /// <summary>
    /// Measures the null-terminated _Ptr by scanning to its terminator, then forwards to the
    /// four-argument dvi with that length. Example: "abc" stops after 3 bytes, giving length 3. An
    /// empty string gives 0 without entering the loop. _Ptr is read at once, so it must not be
    /// null.
    /// </summary>
    internal static unsafe std.df* dvi(std.df* self, uint _Off, sbyte* _Ptr)
    {
        uint length;
        if ((*_Ptr) == 0)
        {
            length = 0;
        }
        else
        {
            sbyte* _Fake = _Ptr;
            do
            {
                _Fake = (sbyte*)(((byte*)_Fake + 1));
            }
            while ((*_Fake) != 0);
            length = (uint)(((int)(((byte*)_Fake) - ((byte*)_Ptr))));
        }
        return (std.df*)(dvi(self, _Off, _Ptr, length));
    }

    internal static unsafe std.vw* dvk(std.vw* self)
    {
        return self;
    }

    internal static unsafe std.vt* dvl(std.vt* self)
    {
        return self;
    }

    internal static unsafe std.rp* dvm(std.rp* _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte* dvo(sbyte* _Src)
    {
        return _Src;
    }

    internal static unsafe std.df* dvp(std.df* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Json.Reader.ErrorInfo* dvq(Json.Reader.ErrorInfo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void dvr(std.vt* _Al, Json.Reader.ErrorInfo* _Ptr, Json.Reader.ErrorInfo* _Val)
    {
        void* storage = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            doy(_Ptr, _Val);
            constructed = true;
        }
        finally
        {
            if (!(constructed))
                delete(storage, _Ptr);
        }
    }

    /// <summary>
    /// Forwards to dxk with self reinterpreted as std.vt; dwy calls dxk directly.
    /// </summary>
    internal static unsafe void dvs(std.vc* self, Json.Reader.ErrorInfo* _Ptr)
    {
        dxk((std.vt*)(self), _Ptr);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dvt(std.sd* _Left, std.sd* _Right)
    {
        return true;
    }

    internal static unsafe std.vp* dvu(std.vp* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vv* dvv(std.vv* self, std.vw* alloc)
    {
        return self;
    }

    internal static unsafe void dvw(std.vw* _Al, Json.Value*** _Ptr)
    {
    }

    internal static unsafe void dvx(std.vw* _Al, Json.Value** _Ptr)
    {
    }

    internal static unsafe void dvy(std.vw* _Al, Json.Value** _Ptr, Json.Value** _Val)
    {
        if (_Ptr != null)
            *(int*)_Ptr = *(int*)_Val;
    }

    internal static unsafe std.vc* dvz(std.vc* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.vu* dwa(std.vu* self, std.vt* alloc)
    {
        return self;
    }

    internal static unsafe void dwb(std.vt* _Al, Json.Reader.ErrorInfo** _Ptr)
    {
    }

    internal static unsafe Json.Reader.ErrorInfo** dwc(Json.Reader.ErrorInfo** _Src)
    {
        return _Src;
    }

    internal static unsafe Json.Reader.ErrorInfo** dwd(Json.Reader.ErrorInfo** _First, Json.Reader.ErrorInfo** _Last, Json.Reader.ErrorInfo** _Dest, std.vn* _Al)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Reader.ErrorInfo**)(((byte*)_Dest + count));
    }

    /// <summary>
    /// Stores _Src where _Dest points and returns _Dest; dwm does the same for Json.Value***.
    /// </summary>
    internal static unsafe Json.Reader.ErrorInfo*** dwe(Json.Reader.ErrorInfo*** _Dest, Json.Reader.ErrorInfo** _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe void dwg(Json.Reader.ErrorInfo** _First, Json.Reader.ErrorInfo** _Last, std.vn* alloc, std.ca category)
    {
    }

    internal static unsafe void dux(std.sd* left, std.sd* right, std.qm category)
    {
    }

    internal static unsafe std.ec* dwi(std.ec* self, std.vt* alloc)
    {
        return self;
    }

    internal static unsafe std.ec* dwj(std.ec* self, std.vw* alloc)
    {
        return self;
    }

    internal static unsafe Json.Value*** dwk(Json.Value*** _Src)
    {
        return _Src;
    }

    internal static unsafe Json.Value*** dwl(Json.Value*** _First, Json.Value*** _Last, Json.Value*** _Dest, std.vo* _Al)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Value***)(((byte*)_Dest + count));
    }

    internal static unsafe Json.Value**** dwm(Json.Value**** _Dest, Json.Value*** _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe void dwo(Json.Value*** _First, Json.Value*** _Last, std.vo* alloc, std.ca category)
    {
    }

    /// <summary>
    /// Hands self to dws, reinterpreted as its _Sentry_base.
    /// </summary>
    internal static unsafe void dwp(std.rp.sentry* self)
    {
        dws((std.rp._Sentry_base*)(self));
    }

    /// <summary>
    /// Reads the sentry's byte at offset 4; any nonzero value counts as true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dwq(std.rp.sentry* self)
    {
        return *(byte*)((byte*)self + 4) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dwu(std.sp* left, std.sp* right)
    {
        return true;
    }

    internal static unsafe std.sp* dwv(std.sp* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void dwx(std.vt* self, Json.Reader.ErrorInfo* _Ptr, Json.Reader.ErrorInfo* _Val)
    {
        void* storage = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            doy(_Ptr, _Val);
            constructed = true;
        }
        finally
        {
            if (!(constructed))
                delete(storage, _Ptr);
        }
    }

    internal static unsafe void dwy(std.vt* _Al, Json.Reader.ErrorInfo* _Ptr)
    {
        dxk(_Al, _Ptr);
    }

    internal static unsafe void dwz(std.vw* self, Json.Value*** _Ptr)
    {
    }

    internal static unsafe void dxa(std.vw* self, Json.Value** _Ptr)
    {
    }

    internal static unsafe void dxb(std.vw* self, Json.Value** _Ptr, Json.Value** _Val)
    {
        if (_Ptr != null)
            *(int*)_Ptr = *(int*)_Val;
    }

    internal static unsafe void dxc(std.vt* self, Json.Reader.ErrorInfo** _Ptr)
    {
    }

    /// <summary>
    /// Returns the tag pointer unchanged without reading first or last; dxg does the same.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* dxd(std._Really_trivial_ptr_iterator_tag* tag, Json.Reader.ErrorInfo*** first, Json.Reader.ErrorInfo*** last)
    {
        return tag;
    }

    internal static unsafe Json.Reader.ErrorInfo** dxe(Json.Reader.ErrorInfo** _First, Json.Reader.ErrorInfo** _Last, Json.Reader.ErrorInfo** _Dest, std.vn* alloc, std._Really_trivial_ptr_iterator_tag tag, std.ca category)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Reader.ErrorInfo**)(((byte*)_Dest + count));
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* dxg(std._Really_trivial_ptr_iterator_tag* tag, Json.Value**** first, Json.Value**** last)
    {
        return tag;
    }

    internal static unsafe Json.Value*** dxh(Json.Value*** _First, Json.Value*** _Last, Json.Value*** _Dest, std.vo* alloc, std._Really_trivial_ptr_iterator_tag tag, std.ca category)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Value***)(((byte*)_Dest + count));
    }

    internal static unsafe std.sd* dxj(std.sd* self, std.sp* _Right)
    {
        return self;
    }

    internal static unsafe Json.Reader.ErrorInfo** dxl(Json.Reader.ErrorInfo** _First, Json.Reader.ErrorInfo** _Last, Json.Reader.ErrorInfo** _Dest)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Reader.ErrorInfo**)(((byte*)_Dest + count));
    }

    internal static unsafe Json.Value*** dxm(Json.Value*** _First, Json.Value*** _Last, Json.Value*** _Dest)
    {
        uint count = (uint)(((int)(((byte*)_Last) - ((byte*)_First))));
        memmove(_Dest, _First, count);
        return (Json.Value***)(((byte*)_Dest + count));
    }

    internal static unsafe void dxn(std._Container_base0* self)
    {
    }

    internal static unsafe void dxo(std._Container_base0* self, std._Container_base0* other)
    {
    }

    internal static unsafe void dxp(std._Iterator_base0* self, void* container)
    {
    }

    /// <summary>
    /// Always returns null and never reads _Iter.
    /// </summary>
    internal static unsafe std._Container_base0* dxq(std._Iterator_base0* _Iter)
    {
        return null;
    }

    /// <summary>
    /// Stores only the pointer and copies no characters, so czstring must outlive the StaticString;
    /// dxs and dxt read it back.
    /// </summary>
    internal static unsafe Json.StaticString* dxr(Json.StaticString* self, sbyte* czstring)
    {
        *(sbyte**)self = czstring;
        return self;
    }

    internal static unsafe sbyte* dxs(Json.StaticString* self)
    {
        sbyte* tmp_val_1 = *(sbyte**)self;
        return tmp_val_1;
    }

    internal static unsafe sbyte* dxt(Json.StaticString* self)
    {
        sbyte* tmp_val_1 = *(sbyte**)self;
        return tmp_val_1;
    }

    /// <summary>
    /// Releases value through msvcrt free and skips null values; self is not read.
    /// </summary>
    internal static unsafe void dyf(Json.DefaultValueAllocator* self, sbyte* value)
    {
        if (value != null)
            free(value);
    }

    /// <summary>
    /// Runs dyh once for each initializer built here, then returns self.
    /// </summary>
    internal static unsafe Json.DummyValueAllocatorInitializer* dym(Json.DummyValueAllocatorInitializer* self)
    {
        dyh();
        return self;
    }

    /// <summary>
    /// Sets the first word to 0 and the offset-4 byte to 1; dyx and dyz build the const and mutable
    /// iterators the same way, and dys reads that byte as a flag.
    /// </summary>
    internal static unsafe Json.ValueIteratorBase* dyn(Json.ValueIteratorBase* self)
    {
        *(int*)self = 0;
        *(sbyte*)((byte*)self + 4) = 1;
        return self;
    }

    /// <summary>
    /// Follows the pointer in the first word and returns the address 24 bytes past it, typed as a
    /// Json.Value, so that word must be non-null.
    /// </summary>
    internal static unsafe Json.Value* dyo(Json.ValueIteratorBase* self)
    {
        return (Json.Value*)(*(byte**)self + 24);
    }

    /// <summary>
    /// dyp and dyq reinterpret self as std.wg and hand it to edp and edo respectively.
    /// </summary>
    internal static unsafe void dyp(Json.ValueIteratorBase* self)
    {
        edp((std.wg*)(self));
    }

    internal static unsafe void dyq(Json.ValueIteratorBase* self)
    {
        edo((std.wg*)(self));
    }

    /// <summary>
    /// When self's offset-4 flag is set, the two are equal exactly when other's flag is also set,
    /// whatever the first words hold; otherwise only the first words are compared. Example: two
    /// iterators fresh from dyn (word 0, flag 1) are equal. If only other is flagged, the words
    /// alone decide.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dys(Json.ValueIteratorBase* self, Json.ValueIteratorBase* other)
    {
        if ((*(byte*)((byte*)self + 4)) != 0)
            return (*(byte*)((byte*)other + 4)) != 0;
        return (*(int*)self) == (*(int*)other);
    }

    internal static unsafe Json.ValueConstIterator* dyx(Json.ValueConstIterator* self)
    {
        *(int*)self = 0;
        *(sbyte*)((byte*)self + 4) = 1;
        return self;
    }

    internal static unsafe Json.ValueIterator* dyz(Json.ValueIterator* self)
    {
        *(int*)self = 0;
        *(sbyte*)((byte*)self + 4) = 1;
        return self;
    }

    /// <summary>
    /// Zeroes only the first word.
    /// </summary>
    internal static unsafe Json.Value.CommentInfo* dzb(Json.Value.CommentInfo* self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Clears the pointer at offset 0 and stores index at offset 4; dzm later reports true when
    /// that index is 0.
    /// </summary>
    internal static unsafe Json.Value.CZString* dze(Json.Value.CZString* self, int index)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = index;
        return self;
    }

    /// <summary>
    /// Exchanges both the offset-0 pointer and the offset-4 int between self and other, without
    /// copying or releasing either.
    /// </summary>
    internal static unsafe void dzg(Json.Value.CZString* self, Json.Value.CZString* other)
    {
        sbyte* tmp_Key = *(sbyte**)self;
        *(sbyte**)self = *(sbyte**)other;
        *(sbyte**)other = tmp_Key;
        int tmp_index = *(int*)((byte*)self + 4);
        *(int*)((byte*)self + 4) = *(int*)((byte*)other + 4);
        *(int*)((byte*)other + 4) = tmp_index;
    }

    internal static unsafe int dzk(Json.Value.CZString* self)
    {
        int tmp_val_1 = *(int*)((byte*)self + 4);
        return tmp_val_1;
    }

    internal static unsafe sbyte* dzl(Json.Value.CZString* self)
    {
        sbyte* tmp_val_1 = *(sbyte**)self;
        return tmp_val_1;
    }

    /// <summary>
    /// Tests only the offset-4 int, not the pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dzm(Json.Value.CZString* self)
    {
        return (*(int*)((byte*)self + 4)) == 0;
    }

    /// <summary>
    /// Builds a default value of the given type. Mask -512 (0xFFFFFE00) clears the low 9 bits of
    /// the offset-8 word before the type byte is ORed in, and offset 12 is zeroed. The switch uses
    /// type - intValue, so with JsonCpp's numbering nullValue matches no case and its payload is
    /// left as it was.
    /// </summary>
    internal static unsafe Json.Value* dzn(Json.Value* self, Json.ValueType type)
    {
        *(int*)((byte*)self + 8) = ((*(int*)((byte*)self + 8)) & -512 | ((byte)(type)));
        *(int*)((byte*)self + 12) = 0;
        // Case 0 (int) and 1 (uint) get a zero 32-bit payload, 2 (real) a zero 8-byte double, 3
        // (string) a null pointer, 4 (bool) a zero byte, and 5 and 6 (array and object) an
        // allocated container.
        switch (type - Json.ValueType.intValue)
        {
        case 0:
        case 1:
        {
            *(int*)self = 0;
            break;
        }

        case 2:
        {
            *(double*)self = 0;
            break;
        }

        case 3:
        {
            *(int*)self = 0;
            break;
        }

        case 4:
        {
            *(sbyte*)self = 0;
            break;
        }

        case 5:
        case 6:
        {
            // Requests 8 bytes from @new, zeroes both words, then stores ein's result in the first
            // word; if @new gives null, the payload is null. The constructed flag lets the finally
            // block delete the 8 bytes only when ein throws, so the block is not leaked.
            std.wi* tmp_val2 = (std.wi*)(@new(8));
            bool constructed = false;
            std.wi* tmp_val_1;
            try
            {
                if (tmp_val2 != null)
                {
                    *(int*)tmp_val2 = 0;
                    *(int*)((byte*)tmp_val2 + 4) = 0;
                    *(void**)tmp_val2 = ein((std.ww*)(tmp_val2));
                    tmp_val_1 = tmp_val2;
                }
                else
                {
                    tmp_val_1 = null;
                }
                constructed = true;
            }
            finally
            {
                if (!(constructed))
                    delete(tmp_val2, 8);
            }

            *(std.wi**)self = tmp_val_1;
            break;
        }
        }

        return self;
    }

    /// <summary>
    /// Mask -255 (0xFFFFFF01) clears bits 1 to 7 but keeps bit 0 and bits 8 and up, so after ORing
    /// 1 the low byte is 1 and bit 8 survives. Example: 0x1FF becomes 0x101.
    /// </summary>
    internal static unsafe Json.Value* dzn(Json.Value* self, int value)
    {
        *(int*)((byte*)self + 8) = ((*(int*)((byte*)self + 8)) & -255 | 1);
        *(int*)((byte*)self + 12) = 0;
        *(int*)self = value;
        return self;
    }

    /// <summary>
    /// Mask -254 (0xFFFFFF02) keeps bit 1 and bits 8 and up, and ORing 2 makes the low byte 2. The
    /// uint is stored by bit pattern, so 4294967295 is written as -1 and reads back unchanged as a
    /// uint.
    /// </summary>
    internal static unsafe Json.Value* dzn(Json.Value* self, uint value)
    {
        *(int*)((byte*)self + 8) = ((*(int*)((byte*)self + 8)) & -254 | 2);
        *(int*)((byte*)self + 12) = 0;
        *(int*)self = (int)(value);
        return self;
    }

    /// <summary>
    /// Mask -253 (0xFFFFFF03) and OR 3 set the low byte to 3. The double fills 8 bytes from offset
    /// 0, so the word at offset 4 is overwritten too.
    /// </summary>
    internal static unsafe Json.Value* dzn(Json.Value* self, double value)
    {
        *(int*)((byte*)self + 8) = ((*(int*)((byte*)self + 8)) & -253 | 3);
        *(int*)((byte*)self + 12) = 0;
        *(double*)self = value;
        return self;
    }

    /// <summary>
    /// Mask -508 (0xFFFFFE04) and OR 4 set the low byte to 4 and, unlike the int, uint, double and
    /// bool forms, also clear bit 8. Only the StaticString's pointer is copied, so its characters
    /// must outlive this value.
    /// </summary>
    internal static unsafe Json.Value* dzn(Json.Value* self, Json.StaticString* value)
    {
        *(int*)((byte*)self + 8) = ((*(int*)((byte*)self + 8)) & -508 | 4);
        *(int*)((byte*)self + 12) = 0;
        *(int*)self = *(int*)value;
        return self;
    }

    /// <summary>
    /// Mask -251 (0xFFFFFF05) and OR 5 set the low byte to 5. Only one payload byte is written, so
    /// bytes 1 to 3 keep their old contents.
    /// </summary>
    internal static unsafe Json.Value* dzn(Json.Value* self, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        *(int*)((byte*)self + 8) = ((*(int*)((byte*)self + 8)) & -251 | 5);
        *(int*)((byte*)self + 12) = 0;
        *(bool*)self = value;
        return self;
    }

    /// <summary>
    /// Keeps only the low byte of the offset-8 word and sign-extends it, so bits set above bit 7
    /// never change the type read here.
    /// </summary>
    internal static unsafe Json.ValueType dzu(Json.Value* self)
    {
        return (Json.ValueType)((sbyte)(*(int*)((byte*)self + 8)));
    }

    /// <summary>
    /// Always returns 0 without reading either value.
    /// </summary>
    internal static unsafe int dzv(Json.Value* self, Json.Value* other)
    {
        return 0;
    }

    /// <summary>
    /// dzx returns the negation of dzw(other, self) and dzy the negation of dzw(self, other); dzz
    /// instead calls dzw with the operands swapped.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dzx(Json.Value* self, Json.Value* other)
    {
        return !dzw(other, self);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dzy(Json.Value* self, Json.Value* other)
    {
        return !dzw(self, other);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dzz(Json.Value* self, Json.Value* other)
    {
        return dzw(other, self);
    }

    /// <summary>
    /// Returns the negation of eaa for the same pair.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eab(Json.Value* self, Json.Value* other)
    {
        return !eaa(self, other);
    }

    /// <summary>
    /// Returns the payload's first word as a char pointer without checking the type byte.
    /// </summary>
    internal static unsafe sbyte* eac(Json.Value* self)
    {
        sbyte* tmp_val_1 = *(sbyte**)self;
        return tmp_val_1;
    }

    /// <summary>
    /// Returns false unless the type code is 0, 6 or 7 (null, array or object in JsonCpp's
    /// numbering); for those it is true when eaj reports 0, so a null value with eaj 0 also counts.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eak(Json.Value* self)
    {
        sbyte tmp_type = (sbyte)(*(int*)((byte*)self + 8));
        if (!(tmp_type == 0 || tmp_type == 6))
            if (!(tmp_type == 0 || tmp_type == 7))
                return false;
        return eaj(self) == 0u;
    }

    /// <summary>
    /// True only when the low-byte type code is 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eal(Json.Value* self)
    {
        return ((int)(((sbyte)(*(int*)((byte*)self + 8))))) == 0;
    }

    /// <summary>
    /// Only type codes 6 and 7 pass the payload's first word to ecg; every other type is left
    /// untouched.
    /// </summary>
    internal static unsafe void eam(Json.Value* self)
    {
        switch ((sbyte)(*(int*)((byte*)self + 8)))
        {
        case 6:
        case 7:
        {
            ecg(*(int*)self);
            break;
        }
        }
    }

    /// <summary>
    /// The char* and std.df* forms of eao pass false to eaq; only the StaticString form passes
    /// true.
    /// </summary>
    internal static unsafe Json.Value* eao(Json.Value* self, sbyte* key)
    {
        return eaq(self, key, false);
    }

    /// <summary>
    /// Bounds test against eaj: with eaj 3, indexes 0 to 2 pass and 3 fails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eas(Json.Value* self, uint index)
    {
        return index < eaj(self);
    }

    /// <summary>
    /// Picks key's characters by the same offset-20 rule drk uses. At 16 or more it takes the
    /// pointer stored at offset 0; otherwise it takes key's own bytes. The result goes to eaq with
    /// false.
    /// </summary>
    internal static unsafe Json.Value* eao(Json.Value* self, std.df* key)
    {
        sbyte* tmp_val2;
        if (16u <= (uint)(((*(int*)((byte*)key + 20)))))
            tmp_val2 = *(sbyte**)key;
        else
            tmp_val2 = (sbyte*)(key);
        return eaq(self, tmp_val2, false);
    }

    /// <summary>
    /// Same character selection as eao, but the result goes to icr.
    /// </summary>
    internal static unsafe Json.Value* ics(Json.Value* self, std.df* key)
    {
        sbyte* tmp_val2;
        if (16u <= (uint)(((*(int*)((byte*)key + 20)))))
            tmp_val2 = *(sbyte**)key;
        else
            tmp_val2 = (sbyte*)(key);
        return icr(self, tmp_val2);
    }

    /// <summary>
    /// Passes the StaticString's stored pointer to eaq with true, where the other eao forms pass
    /// false.
    /// </summary>
    internal static unsafe Json.Value* eao(Json.Value* self, Json.StaticString* key)
    {
        sbyte* tmp_val_1 = *(sbyte**)key;
        return eaq(self, tmp_val_1, true);
    }
}
#endregion
