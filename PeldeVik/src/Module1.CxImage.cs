internal partial class Module1 {
    /// <summary>
    /// Expands packed pixel indices into 3-byte palette colours. Each pixel index is bpp bits wide
    /// and is read most-significant-bit first from a bit cursor that starts at bit 0 of *from. For
    /// each of count pixels, the first three bytes of the chosen tagRGBQUAD are copied to dest in
    /// memory order (blue, green, red), so dest must hold 3 * count bytes. A count of zero or less
    /// writes nothing. The self argument is never read.
    /// </summary>
    internal static unsafe void dht(CxImageTIF* self, byte* dest, byte* from, int count, int bpp, tagRGBQUAD* pal) {
        ushort index;
        int bitOffset = 0;
        if (count > 0) do {
        count--;
        // Reads four bytes big-endian and shifts so the bpp bits that start bitOffset bits into
        // *from land at the bottom. bitOffset stays below 8, so with bpp up to 16 the field always
        // fits in the 32 bits read. Four bytes are read even when fewer are needed, so they must
        // be readable at every step.
        index = (ushort)(((uint)*from << 24 | (uint)*(from + 1) << 16 | (uint)*(from + 2) << 8 | *(from + 3)) >> 32 - bitOffset - bpp);
        // Byte-swaps the field within its own width. Example for bpp 12 and a raw field of 0xABC:
        // shift 4 gives 0xABC0, the swap gives 0xC0AB, and shifting back down gives 0x0C0A. For
        // bpp 16, 0x1234 becomes 0x3412.
        if (bpp < 16) {
            int shift = 16 - bpp;
            index = (ushort)((uint)index << shift);
            index = (ushort)(((ushort)((uint)index << 8) | (uint)index >> 8) >> shift);
        }
        else index = (ushort)((ushort)((uint)index << 8) | (uint)index >> 8);
        // The swapped value indexes pal directly with no range check, so pal must have an entry
        // for every value the swap can produce.
        tagRGBQUAD* entry = pal + index;
        *dest++ = *(byte*)entry;
        *dest++ = *(byte*)((sbyte*)entry + 1);
        *dest++ = *(byte*)((sbyte*)entry + 2);
        // Advances the bit cursor and moves from forward by whole bytes only, keeping the leftover
        // bits. For example, with bpp 12 the offsets go 0, then 12 (one byte on, offset 4), then
        // 16 (two bytes on, offset 0).
        bitOffset += bpp;
        if (bitOffset >= 8) {
            uint bytes = (uint)bitOffset >> 3;
            from += bytes;
            bitOffset += (int)bytes * -8;
        }
        } while (count > 0);
    }

    /// <summary>
    /// Applies a stored or given orientation code to the image, then marks it as 1 in the int field
    /// at offset 604. A code of zero or less means the stored code is used. Codes 3, 6, 8 and 5
    /// call die, dhz, dhy and dhy respectively with 0, and the result of that call is returned. Any
    /// other code leaves the pixels untouched and returns true, but the field is still reset to 1.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dib(CxImage* self, int orientation) {
        bool result = true;
        if (orientation <= 0) orientation = *(int*)((sbyte*)self + 604);
        if (orientation == 3) result = die(self, 0);
        else if (orientation == 6)
            result = dhz(self, 0);
        else if (orientation == 8)
            result = dhy(self, 0);
        else if (orientation == 5) result = dhy(self, 0);
        *(int*)((sbyte*)self + 604) = 1;
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dik(CxImage* self, tagRECT* rect, CxImage* iDst) {
        return dik(self, *(int*)rect, *(int*)((sbyte*)rect + 4), *(int*)((sbyte*)rect + 8), *(int*)((sbyte*)rect + 12), iDst);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dim(CxImage* self, int newx, int newy, tagRGBQUAD canvascolor, CxImage* iDst) {
        if (*(int*)((sbyte*)self + 4) == 0) return false;
        int top, extraY, left, extraX, height;
        int width = *(int*)((sbyte*)self + 12);
        if (newx >= width) {
            height = *(int*)((sbyte*)self + 16);
            if (newy >= height) {
                // The extra space is split with integer division, so any odd pixel goes to the
                // right or bottom. For example, width 101 grown to newx 110 gives 9 extra columns:
                // 4 on the left and 5 on the right.
                extraX = newx - width;
                left = extraX / 2;
                extraY = newy - height;
                top = extraY / 2;
                return dim(self, left, top, extraX - left, extraY - top, canvascolor, iDst);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 1 only when the header passes three checks, otherwise 0. First, the leading 32-bit
    /// value must equal a fixed constant. Second, the XOR of the ten 16-bit words at offsets 0 to
    /// 18 must equal the word at offset 20. Third, the word at offset 14 must lie in the range 1 to
    /// 2540.
    /// </summary>
    internal static unsafe int diw(CxImageWMF* self, CxImageWMF.tagMETAFILEHEADER* pmetafileheader) {
        if (*(int*)pmetafileheader != -1698247209) return 0;
        ushort checksum = *(ushort*)pmetafileheader;
        checksum = (ushort)((uint)*(ushort*)((sbyte*)pmetafileheader + (2 + 16)) ^ (uint)*(ushort*)((sbyte*)pmetafileheader + (2 + 14)) ^ *(ushort*)((sbyte*)pmetafileheader + (2 + 12)) ^ *(ushort*)((sbyte*)pmetafileheader + (2 + 10)) ^ *(ushort*)((sbyte*)pmetafileheader + (2 + 8)) ^ *(ushort*)((sbyte*)pmetafileheader + (2 + 6)) ^ *(ushort*)((sbyte*)pmetafileheader + (2 + 4)) ^ *(ushort*)((sbyte*)pmetafileheader + (2 + 2)) ^ *(ushort*)((sbyte*)pmetafileheader + 2) ^ checksum);
        if (checksum != *(ushort*)((sbyte*)pmetafileheader + 20)) return 0;
        ushort inch = *(ushort*)((sbyte*)pmetafileheader + 14);
        if (inch > 0U & inch <= 2540) return 1;
        return 0;
    }

    /// <summary>
    /// Limits both dimensions to at most 4000 while keeping the aspect ratio, using truncating
    /// integer division. For example, 8000 by 3000 first becomes 4000 by 1500. The height check
    /// runs on the already-updated cy, so 3000 by 9000 becomes 1333 by 4000.
    /// </summary>
    internal static unsafe void dja(CxImageWMF* self, int* cx, int* cy) {
        int height;
        int width = *(int*)cx;
        if (width > 4000) {
            *(int*)cy = *(int*)cy * 4000 / width;
            *(int*)cx = 4000;
        }
        height = *(int*)cy;
        if (height > 4000) {
            *(int*)cx = *(int*)cx * 4000 / height;
            *(int*)cy = 4000;
        }
    }

    /// <summary>
    /// Forwards to the ANSI GetObjectA and returns its result unchanged.
    /// </summary>
    internal static unsafe int GetObject(void* h, int c, void* pv) {
        return GetObjectA(h, c, pv);
    }

    /// <summary>
    /// Forwards to the ANSI DrawTextA, so lpchText is read as narrow characters.
    /// </summary>
    internal static unsafe int DrawText(HDC__* hdc, sbyte* lpchText, int cchText, tagRECT* lprc, uint format) {
        return DrawTextA(hdc, lpchText, cchText, lprc, format);
    }

    /// <summary>
    /// Forwards to the CRT _mbsnbcpy, which copies up to _Count bytes (not characters) of a
    /// multibyte string.
    /// </summary>
    internal static unsafe sbyte* _tcsncpy(sbyte* _Dst, sbyte* _Source, uint _Count) {
        return (sbyte*)_mbsnbcpy((byte*)_Dst, (byte*)_Source, _Count);
    }

    /// <summary>
    /// Forwards to the CRT _mbslen, which counts multibyte characters, so a double-byte character
    /// counts as one.
    /// </summary>
    internal static unsafe uint _tcsclen(sbyte* _String) {
        return _mbslen((byte*)_String);
    }

    /// <summary>
    /// Turns the rectangle into origin plus size (width = right - left, height = bottom - top) and
    /// calls the int overload. For example, left 10 and right 50 give a width of 40.
    /// </summary>
    internal static unsafe int djj(CxImage* self, HDC__* hdc, tagRECT* rect, tagRECT* pClipRect, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSmooth, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFlipY) {
        int left;
        int top = *(int*)((sbyte*)rect + 4);
        left = *(int*)rect;
        return djj(self, hdc, left, top, *(int*)((sbyte*)rect + 8) - left, *(int*)((sbyte*)rect + 12) - top, pClipRect, bSmooth, bFlipY);
    }

    /// <summary>
    /// Performs the same rectangle-to-size conversion as the djj wrapper above, then calls the int
    /// overload of djl.
    /// </summary>
    internal static unsafe int djl(CxImage* self, HDC__* hdc, tagRECT* rect) {
        int left;
        int top = *(int*)((sbyte*)rect + 4);
        left = *(int*)rect;
        return djl(self, hdc, left, top, *(int*)((sbyte*)rect + 8) - left, *(int*)((sbyte*)rect + 12) - top);
    }

    /// <summary>
    /// Stretches the whole image (source 0,0 to width by height) into the given rectangle. It
    /// returns 0 when either the header pointer at offset 4 is null or hdc is null.
    /// </summary>
    internal static unsafe int djm(CxImage* self, HDC__* hdc, tagRECT* rect, uint dwRop) {
        int result, left;
        int top = *(int*)((sbyte*)rect + 4);
        int x, y, width;
        int height = *(int*)((sbyte*)rect + 12) - top;
        left = *(int*)rect;
        width = *(int*)((sbyte*)rect + 8) - left;
        y = top;
        x = left;
        if (*(int*)((sbyte*)self + 4) != 0 & hdc != null) {
            // Mode 3 is COLORONCOLOR. The call passes the pixel pointer at offset 52 and the
            // header pointer at offset 4, with DIB_RGB_COLORS (0) for usage. The return value of
            // StretchDIBits is not checked, so a result of 1 means the call was made, not that it
            // drew anything.
            SetStretchBltMode(hdc, 3);
            StretchDIBits(hdc, x, y, width, height, 0, 0, *(int*)((sbyte*)self + 12), *(int*)((sbyte*)self + 16), *(int*)((sbyte*)self + 52), *(int*)((sbyte*)self + 4), 0U, dwRop);
            result = 1;
        }
        else result = 0;
        return result;
    }

    /// <summary>
    /// Does the same as the rectangle overload above but takes the destination as offset and size
    /// directly.
    /// </summary>
    internal static unsafe int djm(CxImage* self, HDC__* hdc, int xoffset, int yoffset, int xsize, int ysize, uint dwRop) {
        if (*(int*)((sbyte*)self + 4) != 0 & hdc != null) {
            SetStretchBltMode(hdc, 3);
            StretchDIBits(hdc, xoffset, yoffset, xsize, ysize, 0, 0, *(int*)((sbyte*)self + 12), *(int*)((sbyte*)self + 16), *(int*)((sbyte*)self + 52), *(int*)((sbyte*)self + 4), 0U, dwRop);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Converts the rectangle to origin and size and calls the int overload below.
    /// </summary>
    internal static unsafe int djr(CxImage* self, HDC__* hdc, tagRECT* rect, tagRECT* pClipRect, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSmooth) {
        int left;
        int top = *(int*)((sbyte*)rect + 4);
        left = *(int*)rect;
        return djr(self, hdc, left, top, *(int*)((sbyte*)rect + 8) - left, *(int*)((sbyte*)rect + 12) - top, pClipRect, bSmooth);
    }

    /// <summary>
    /// Draws every layer that dcp returns for index 0, 1, 2 and so on, stopping at the first null.
    /// Each layer is drawn at its own offsets (ints at 388 and 392) added to x and y. The recursive
    /// call then draws that layer's own layers, so nested offsets add up. The first failing draw
    /// returns 0 right away; an image with no layers returns 1.
    /// </summary>
    internal static unsafe int djr(CxImage* self, HDC__* hdc, int x, int y, int cx, int cy, tagRECT* pClipRect, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSmooth) {
        CxImage* layer;
        int index = 0;
        layer = dcp(self, 0);
        if (layer != null) {
            do {
                index++;
                if (djj(layer, hdc, *(int*)((sbyte*)layer + 388) + x, *(int*)((sbyte*)layer + 392) + y, cx, cy, pClipRect, bSmooth, false) == 0) return 0;
                if (djr(layer, hdc, *(int*)((sbyte*)layer + 388) + x, *(int*)((sbyte*)layer + 392) + y, cx, cy, pClipRect, bSmooth) == 0) return 0;
                layer = dcp(self, index);
            } while (layer != null);
        }
        return 1;
    }

    /// <summary>
    /// Closes the memory file by freeing the buffer at offset 4, but only when the byte at offset
    /// 12 marks the buffer as owned. It then zeroes the pointer and the size at offset 8. A buffer
    /// that is not owned keeps its pointer. The method always returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool djv(CxMemFile* self) {
        uint buffer = (uint)(*(int*)((sbyte*)self + 4));
        if (buffer != 0 & *(sbyte*)((sbyte*)self + 12) != 0) {
            free(buffer);
            *(int*)((sbyte*)self + 4) = 0;
            *(int*)((sbyte*)self + 8) = 0;
        }
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool djw(CxMemFile* self) {
        if (*(int*)((sbyte*)self + 4) != 0) return false;
        *(int*)((sbyte*)self + 20) = 0;
        *(int*)((sbyte*)self + 8) = 0;
        *(int*)((sbyte*)self + 16) = 0;
        void* buffer = malloc(1U);
        *(int*)((sbyte*)self + 4) = (int)buffer;
        *(sbyte*)((sbyte*)self + 12) = 1;
        int ok;
        if ((long)buffer == 0)
            ok = 0;
        else
            ok = 1;
        // The result is true only when malloc returned a non-null pointer.
        return (byte)ok != 0;
    }

    /// <summary>
    /// Returns the buffer pointer. Passing true clears the ownership flag, so djv will no longer
    /// free the buffer and the caller takes it over.
    /// </summary>
    internal static unsafe byte* djx(CxMemFile* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDetachBuffer) {
        if (bDetachBuffer) *(sbyte*)((sbyte*)self + 12) = 0;
        return *(byte**)((sbyte*)self + 4);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dka(CxMemFile* self, int offset, int origin) {
        *(sbyte*)((sbyte*)self + 24) = 0;
        if (*(int*)((sbyte*)self + 4) == 0) return false;
        int position = *(int*)((sbyte*)self + 16);
        if (origin == 0)
            position = offset;
        else if (origin == 1)
            position = offset + position;
        else if (origin != 2) return false;
        else
            position = *(int*)((sbyte*)self + 8) + offset;
        // A negative target is clamped to 0. There is no upper clamp, so the position can pass the
        // size. For example, with size 100, seeking -150 from origin 2 gives -50, which becomes 0.
        int clamped;
        if (position >= 0)
            clamped = position;
        else
            clamped = 0;
        position = clamped;
        *(int*)((sbyte*)self + 16) = position;
        return true;
    }

    /// <summary>
    /// Returns the current position, or -1 when no buffer exists.
    /// </summary>
    internal static unsafe int dkb(CxMemFile* self) {
        if (*(int*)((sbyte*)self + 4) == 0) return -1;
        return *(int*)((sbyte*)self + 16);
    }

    /// <summary>
    /// Returns the data size at offset 8, or -1 when no buffer exists.
    /// </summary>
    internal static unsafe int dkc(CxMemFile* self) {
        if (*(int*)((sbyte*)self + 4) == 0) return -1;
        return *(int*)((sbyte*)self + 8);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dkd(CxMemFile* self) {
        int isOpen;
        if (*(int*)((sbyte*)self + 4) != 0)
            isOpen = 1;
        else
            isOpen = 0;
        return isOpen != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dke(CxMemFile* self) {
        if (*(int*)((sbyte*)self + 4) == 0) return true;
        return *(sbyte*)((sbyte*)self + 24) != 0;
    }

    /// <summary>
    /// Returns 1 when the position is past the size, 0 when it is not, and -1 when no buffer
    /// exists.
    /// </summary>
    internal static unsafe int dkf(CxMemFile* self) {
        if (*(int*)((sbyte*)self + 4) == 0) return -1;
        return *(int*)((sbyte*)self + 16) > *(int*)((sbyte*)self + 8) ? 1 : 0;
    }

    /// <summary>
    /// Always returns 0 and reads neither format nor output.
    /// </summary>
    internal static unsafe int dkj(CxMemFile* self, sbyte* format, void* output) {
        return 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dkk(CxMemFile* self, uint nBytes) {
        if (nBytes > (uint)*(int*)((sbyte*)self + 20)) {
            uint newSize = (nBytes & 4294901760) + 65536;
            uint oldBuffer = (uint)(*(int*)((sbyte*)self + 4));
            if (oldBuffer == 0U)
                *(int*)((sbyte*)self + 4) = (int)malloc(newSize);
            else
                *(int*)((sbyte*)self + 4) = (int)realloc(oldBuffer, newSize);
            *(sbyte*)((sbyte*)self + 12) = 1;
            *(int*)((sbyte*)self + 20) = (int)newSize;
        }
        int ok;
        if (*(int*)((sbyte*)self + 4) == 0)
            ok = 0;
        else
            ok = 1;
        return (byte)ok != 0;
    }

    /// <summary>
    /// Counts the bytes before the terminating zero; an empty string gives 0.
    /// </summary>
    internal static unsafe uint dkm(sbyte* _First) {
        sbyte* end;
        uint length;
        if (*_First == 0)
            length = 0U;
        else {
            end = _First;
            do {
                end++;
            } while (*end != 0);
            length = (uint)(int)(end - _First);
        }
        return length;
    }

    /// <summary>
    /// Uses memmove, so overlapping ranges are copied correctly. A zero count skips the call and
    /// returns _First1.
    /// </summary>
    internal static unsafe sbyte* dko(sbyte* _First1, sbyte* _First2, uint _Count) {
        sbyte* result;
        if (_Count == 0U)
            result = _First1;
        else
            result = (sbyte*)memmove(_First1, _First2, _Count);
        return result;
    }

    internal static unsafe void dkp(sbyte* _Left, sbyte* _Right) {
        *_Left = *_Right;
    }

    /// <summary>
    /// Fills *guid with CoCreateGuid and returns the same pointer; the HRESULT is discarded.
    /// </summary>
    internal static unsafe _GUID* dlf(GUIDGenerater* self, _GUID* guid) {
        CoCreateGuid(guid);
        return guid;
    }

    internal static unsafe void dlj(std.dk* self) {
    }

    internal static unsafe void dlk(std.ea* self) {
    }

    internal static unsafe void dll(std.dw* self) {
    }

    internal static unsafe void dlm(std.dw._Bxty* self) {
    }

    internal static unsafe std.sd* dln(std.sd* self, std.sd* other, std._Nil nil) {
        return other;
    }

    internal static unsafe uint* dlo(std.dk* self) {
        // Returns the address of the field at offset 16; dly returns the field at offset 20.
        return (uint*)((sbyte*)self + 16);
    }

    internal static unsafe std.sd* dlp(std.dk* self) {
        return (std.sd*)self;
    }

    internal static unsafe std.sd* ibs(std.dk* self) {
        return (std.sd*)self;
    }

    /// <summary>
    /// Measures the zero-terminated _Ptr and forwards it with that length to the three-argument
    /// dlt.
    /// </summary>
    internal static unsafe std.df* dlt(std.df* self, sbyte* _Ptr) {
        sbyte* end;
        uint length;
        if (*_Ptr == 0)
            length = 0U;
        else {
            end = _Ptr;
            do {
                end++;
            } while (*end != 0);
            length = (uint)(int)(end - _Ptr);
        }
        return dlt(self, _Ptr, length);
    }

    internal static unsafe std.sd* dlu(std.ea* self) {
        return (std.sd*)self;
    }

    internal static unsafe std.sd* ibu(std.ea* self) {
        return (std.sd*)self;
    }

    internal static unsafe std.sp* dlw(std.sp* self, std.sp* _Al) {
        return self;
    }

    /// <summary>
    /// Forwards the pointer and count to cne with a third argument of 1; self is not used.
    /// </summary>
    internal static unsafe void dlx(std.sd* self, sbyte* _Ptr, uint _Count) {
        cne(_Ptr, _Count, 1);
    }

    internal static unsafe uint* dly(std.dk* self) {
        return (uint*)((sbyte*)self + 20);
    }

    internal static unsafe uint* ibr(std.dk* self) {
        return (uint*)((sbyte*)self + 16);
    }

    internal static unsafe std.dw._Bxty* dlz(std.dk* self) {
        return (std.dw._Bxty*)self;
    }

    internal static unsafe std.dw* dma(std.dk* self) {
        return (std.dw*)self;
    }

    internal static unsafe std.dw* ibx(std.dk* self) {
        return (std.dw*)self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dmd(std.df* self, sbyte* _Ptr) {
        if (_Ptr != null) {
            sbyte* data, start;
            uint capacity = (uint)(*(int*)((sbyte*)self + 20));
            if (16 <= capacity)
                start = *(sbyte**)self;
            else
                start = (sbyte*)self;
            if ((nuint)_Ptr >= (nuint)start) {
                if (16 <= capacity)
                    data = *(sbyte**)self;
                else
                    data = (sbyte*)self;
                if ((nuint)(*(int*)((sbyte*)self + 16) + (nint)data) > (nuint)_Ptr) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clamps _Size to the characters left after _Off. For example, length 10, _Off 4 and _Size 100
    /// give 6. The subtraction is unsigned.
    /// </summary>
    internal static unsafe uint dmg(std.df* self, uint _Off, uint _Size) {
        uint remaining = (uint)*(int*)((sbyte*)self + 16) - _Off;
        uint result;
        if (_Size > remaining)
            result = remaining;
        else
            result = _Size;
        return result;
    }

    internal static unsafe std.dw* dmi(std.ea* self) {
        return (std.dw*)self;
    }

    internal static unsafe std.dw* iby(std.ea* self) {
        return (std.dw*)self;
    }

    /// <summary>
    /// Returns the fixed value uint.MaxValue - 1 without reading self.
    /// </summary>
    internal static unsafe uint dml(std.df* self) {
        return 4294967294U;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.sq* dmm(std.sq* self, std.sq* other) {
        return self;
    }

    internal static unsafe void dmn(std.sp* self, sbyte* _Ptr, uint _Count) {
        cne(_Ptr, _Count, 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.sp* dmo(std.sp* self, std.sp* other) {
        return self;
    }

    /// <summary>
    /// Returns uint.MaxValue without reading self; dmr and dmt do the same.
    /// </summary>
    internal static unsafe uint dmp(std.sd* self, std._Nil nil) {
        return uint.MaxValue;
    }

    /// <summary>
    /// Calls cnd with a second argument of 1, where dqn passes 40 for ErrorInfo items.
    /// </summary>
    internal static unsafe sbyte* dmq(std.sd* self, uint _Count) {
        return (sbyte*)cnd(_Count, 1U, true);
    }

    internal static unsafe uint dmr(std.sp* _Al) {
        return uint.MaxValue;
    }

    internal static unsafe sbyte* dms(std.sp* self, uint _Count) {
        return (sbyte*)cnd(_Count, 1U, true);
    }

    internal static unsafe uint dmt(std.sp* self) {
        return uint.MaxValue;
    }

    internal static unsafe std.sd* dmu(std.sd* _Arg) {
        return _Arg;
    }

    internal static unsafe std.sd* dmw(std.sd* self, std.sp* _Right) {
        return self;
    }

    internal static unsafe sbyte** dmy(sbyte** _Val) {
        return _Val;
    }

    internal static unsafe void dmz(std.sd* self, sbyte** _Ptr) {
    }

    internal static unsafe sbyte* dna(sbyte* _Ptr) {
        return _Ptr;
    }

    /// <summary>
    /// When _Ptr is not null, stores exactly four bytes from value into it; dnm and dnp do the
    /// same.
    /// </summary>
    internal static unsafe void dnb(std.sd* self, sbyte** _Ptr, sbyte** value) {
        if (_Ptr != null) *(int*)_Ptr = *(int*)value;
    }

    internal static unsafe std.sd* dne(std.sd* self) {
        return self;
    }

    internal static unsafe std.sp* dmo(std.sp* self) {
        return self;
    }

    internal static unsafe std.dw._Bxty* dnf(std.dw._Bxty* self) {
        return self;
    }

    internal static void dng() {
    }

    internal static unsafe std.sd* dnh(std.sd* _Arg) {
        return _Arg;
    }

    internal static unsafe std.sp* dnj(std.sp* _Arg) {
        return _Arg;
    }

    internal static unsafe void dnk(std.sp* _Al, sbyte** _Ptr) {
    }

    internal static unsafe sbyte** dnl(sbyte** _Arg) {
        return _Arg;
    }

    internal static unsafe void dnm(std.sp* _Al, sbyte** _Ptr, sbyte** value) {
        if (_Ptr != null) *(int*)_Ptr = *(int*)value;
    }

    internal static unsafe std.sd* dne(std.sd* self, std.sd* _Right) {
        return self;
    }

    internal static unsafe void dno(std.sp* self, sbyte** _Ptr) {
    }

    internal static unsafe void dnp(std.sp* self, sbyte** _Ptr, sbyte** value) {
        if (_Ptr != null) *(int*)_Ptr = *(int*)value;
    }

    internal static unsafe void delete(void* pointer, void* place) {
    }

    /// <summary>
    /// Keeps only the low 8 bits of *_Meta.
    /// </summary>
    internal static unsafe sbyte dnq(int* _Meta) {
        return (sbyte)*(int*)_Meta;
    }

    /// <summary>
    /// Reads the char through byte, so the result is always 0 to 255; a char of -1 gives 255.
    /// </summary>
    internal static unsafe int dnr(sbyte* _Ch) {
        return (byte)*(sbyte*)_Ch;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dns(int* _Left, int* _Right) {
        return (byte)(*_Left == *_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Returns the constant -1.
    /// </summary>
    internal static int dnt() {
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.uw* dnu(std.uw* self, std.uw* other) {
        return self;
    }

    internal static unsafe Json.Features* dnv(Json.Features* self) {
        *(sbyte*)self = 1;
        *(sbyte*)((sbyte*)self + 1) = 0;
        return self;
    }

    internal static unsafe Json.Features* dnw(Json.Features* self) {
        *(sbyte*)self = 1;
        *(sbyte*)((sbyte*)self + 1) = 0;
        return self;
    }

    internal static unsafe Json.Features* dnx(Json.Features* self) {
        *(sbyte*)self = 0;
        *(sbyte*)((sbyte*)self + 1) = 1;
        return self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool dny(sbyte c, sbyte c1, sbyte c2, sbyte c3, sbyte c4) {
        sbyte matched;
        if (c != c1 && c != c2 && c != c3 && c != c4)
            matched = 0;
        else
            matched = 1;
        return (byte)matched != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool dny(sbyte c, sbyte c1, sbyte c2, sbyte c3, sbyte c4, sbyte c5) {
        sbyte matched;
        if (c != c1 && c != c2 && c != c3 && c != c4 && c != c5)
            matched = 0;
        else
            matched = 1;
        return (byte)matched != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dnz(sbyte* begin, sbyte* end) {
        if ((nuint)begin < (nuint)end) do {
        sbyte ch = *begin;
        switch (ch) {
            case 10:
            return true;
            case 13:
            return true;
        }
        begin++;
        } while ((nuint)begin < (nuint)end);
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dod(Json.Reader* self, std.df* document, Json.Value* root, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool collectComments) {
        std.df* copy;
        sbyte* begin;
        Json.Reader* documentField = (Json.Reader*)((sbyte*)self + 40);
        dqj((std.df*)documentField, document);
        copy = (std.df*)documentField;
        if (16 <= (uint)*(int*)((sbyte*)copy + 20))
            begin = *(sbyte**)copy;
        else
            begin = (sbyte*)copy;
        uint length = (uint)*(int*)((sbyte*)self + 56);
        return dod(self, begin, (sbyte*)((nint)begin + (int)length), root, collectComments);
    }

    internal static unsafe void dof(Json.Reader* self, Json.Reader.Token* token) {
        // When the byte at offset 108 is set, tokens are read with doh until one's type is not 12.
        // Otherwise exactly one token is read.
        if (*(sbyte*)((sbyte*)self + 108) != 0) do {
        doh(self, token);
        } while (*(int*)token == 12);
        else
            doh(self, token);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dpb(Json.Reader* self, std.df* message, Json.Reader.Token* token, Json.Reader.TokenType skipUntilToken) {
        dox(self, message, token, 0);
        return dpa(self, skipUntilToken);
    }

    internal static unsafe Json.Value* dpc(Json.Reader* self) {
        // Dereferences the slot pointer that drb returns for the container at the start of the
        // reader.
        return *(Json.Value**)drb((std.uz*)self);
    }

    internal static unsafe void dpe(Json.Reader* self, sbyte* location, int* line, int* column) {
        sbyte* current = *(sbyte**)((sbyte*)self + 64);
        sbyte* lineStart = current;
        *(int*)line = 0;
        if ((nuint)current < (nuint)location) {
            sbyte ch;
            Json.Reader* endField = (Json.Reader*)((sbyte*)self + 68);
            while (!(current == *(sbyte**)endField)) {
                ch = *current;
                current++;
                if (ch == 13) {
                    if (*current == 10) current++;
                    lineStart = current;
                    *(int*)line += 1;
                }
                else if (ch == 10) {
                    lineStart = current;
                    *(int*)line += 1;
                }
                if ((nuint)current >= (nuint)location) break;
            }
        }
        *(int*)column = (int)(location - lineStart + 1);
        *(int*)line += 1;
    }

    internal static unsafe void dpg(std.uy* self) {
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dpk(std.uy* self, std.uy* _Right) {
        // Two iterators differ when their ints at offset 8 differ; dqk is the matching equality
        // test.
        return ((byte)(*(int*)((sbyte*)self + 8) == *(int*)((sbyte*)_Right + 8) ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe std.uy* dpl(std.uy* self) {
        *(int*)((sbyte*)self + 8) = *(int*)((sbyte*)self + 8) + 1;
        return self;
    }

    internal static unsafe void dpn(std.ux* self) {
        dra((std.uz*)self);
    }

    internal static unsafe Json.Value** dpo(std.ux* self) {
        return drb((std.uz*)self);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dpp(std.ux* self) {
        // Reports empty when the count at offset 16 is zero.
        return (byte)(*(int*)((sbyte*)self + 16) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void dpq(std.ux* self, Json.Value** _Val) {
        drd((std.uz*)self, _Val);
    }

    internal static unsafe void dpt(std.va* self) {
        drf(self);
    }

    internal static unsafe uint dpv(std.va* self) {
        return (uint)*(int*)((sbyte*)self + 16);
    }

    /// <summary>
    /// Resizes by calling duf until the count at offset 16 reaches _Newsize, then drh until it
    /// falls to it. At most one of the two loops runs. Each call must change that count, or the
    /// loop will not end.
    /// </summary>
    internal static unsafe void dpw(std.va* self, uint _Newsize) {
        if ((uint)*(int*)((sbyte*)self + 16) < _Newsize) do {
        duf(self);
        } while ((uint)*(int*)((sbyte*)self + 16) < _Newsize);
        if (_Newsize < (uint)*(int*)((sbyte*)self + 16)) do {
        drh(self);
        } while (_Newsize < (uint)*(int*)((sbyte*)self + 16));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dqb(std.df* self) {
        return (byte)(*(int*)((sbyte*)self + 16) == 0 ? 1 : 0) != 0;
    }

    internal static unsafe void dqd(std.df* self, uint _Newsize) {
        // Forwards to the two-argument overload with a fill character of 0.
        dqd(self, _Newsize, 0);
    }

    internal static unsafe uint dqe(std.df* self) {
        return (uint)*(int*)((sbyte*)self + 16);
    }

    internal static unsafe std.df* dqh(std.df* self, sbyte* _Ptr) {
        sbyte* end;
        uint length;
        if (*_Ptr == 0)
            length = 0U;
        else {
            end = _Ptr;
            do {
                end++;
            } while (*end != 0);
            length = (uint)(int)(end - _Ptr);
        }
        return dqh(self, _Ptr, length);
    }

    internal static unsafe std.df* dqh(std.df* self, std.df* _Right) {
        // Passes offset 0 and uint.MaxValue as the count, so the whole of _Right is used; dqi and
        // dqj do the same.
        return dqh(self, _Right, 0U, uint.MaxValue);
    }

    internal static unsafe std.df* dqi(std.df* self, sbyte _Ch) {
        // Forwards a count of 1 with the character, so exactly one copy of _Ch is used.
        return dqh(self, 1U, _Ch);
    }

    internal static unsafe std.df* dqi(std.df* self, sbyte* _Ptr) {
        sbyte* end;
        uint length;
        if (*_Ptr == 0)
            length = 0U;
        else {
            end = _Ptr;
            do {
                end++;
            } while (*end != 0);
            length = (uint)(int)(end - _Ptr);
        }
        return dqh(self, _Ptr, length);
    }

    internal static unsafe std.df* dqi(std.df* self, std.df* _Right) {
        return dqh(self, _Right, 0U, uint.MaxValue);
    }

    internal static unsafe std.df* dqj(std.df* self, sbyte* _Ptr) {
        sbyte* end;
        uint length;
        if (*_Ptr == 0)
            length = 0U;
        else {
            end = _Ptr;
            do {
                end++;
            } while (*end != 0);
            length = (uint)(int)(end - _Ptr);
        }
        return dlt(self, _Ptr, length);
    }

    internal static unsafe std.df* dqj(std.df* self, std.df* _Right) {
        // Assigning a string to itself is skipped, so no copy runs on a single buffer.
        if ((nint)self != (nint)_Right) dlt(self, _Right, 0U, uint.MaxValue);
        return self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dqk(std.uy* self, std.uy* _Right) {
        return (byte)(*(int*)((sbyte*)self + 8) == *(int*)((sbyte*)_Right + 8) ? 1 : 0) != 0;
    }

    internal static unsafe uint dqm(std.vb* self, uint _Off) {
        // Masks _Off with the value at offset 8 minus 1. This equals _Off modulo that value only
        // when the value is a power of two; for example, 8 and 10 give 2. dqx does the same.
        return (uint)(*(int*)((sbyte*)self + 8) - 1) & _Off;
    }

    internal static unsafe Json.Reader.ErrorInfo* dqn(std.vc* self, uint _Count) {
        // Calls cnd for _Count items with a second argument of 40 and returns the result as
        // ErrorInfo pointers.
        return (Json.Reader.ErrorInfo*)cnd(_Count, 40U, true);
    }

    /// <summary>
    /// Returns the address at offset 16; icb returns the same address, as dqp and icc do for offset
    /// 12.
    /// </summary>
    internal static unsafe uint* dqo(std.vg* self) {
        return (uint*)((sbyte*)self + 16);
    }

    internal static unsafe uint* icb(std.vg* self) {
        return (uint*)((sbyte*)self + 16);
    }

    internal static unsafe uint* dqp(std.vg* self) {
        return (uint*)((sbyte*)self + 12);
    }

    internal static unsafe uint* icc(std.vg* self) {
        return (uint*)((sbyte*)self + 12);
    }

    internal static unsafe uint* dqq(std.vg* self) {
        return (uint*)((sbyte*)self + 8);
    }

    /// <summary>
    /// Returns the address of the field at offset 4, read as a pointer to a pointer of ErrorInfo
    /// pointers.
    /// </summary>
    internal static unsafe Json.Reader.ErrorInfo*** dqr(std.vg* self) {
        return (Json.Reader.ErrorInfo***)((sbyte*)self + 4);
    }

    internal static unsafe std.vb* dqs(std.vg* self) {
        return (std.vb*)self;
    }

    internal static unsafe std.vc* dqt(std.vg* self) {
        return (std.vc*)self;
    }

    internal static unsafe void dqu(std.vg* self) {
    }

    internal static unsafe uint dqx(std.vg* self, uint _Off) {
        return (uint)(*(int*)((sbyte*)self + 8) - 1) & _Off;
    }
}
