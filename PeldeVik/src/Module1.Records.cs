/*
 * Provides the element-level operations that native container code needs for flat records of two,
 * four or five 32-bit ints, single ints and floats. These operations place a copy into raw
 * storage, assign one record over another and shift whole ranges forward or backward. The
 * construction helpers take an allocator-typed pointer they never read, write through the
 * destination only when it is non-null, and wrap the writes in a try/finally keyed on a completion
 * flag. The range copiers either loop record by record or call memmove for plain int runs, and
 * each returns the boundary of the written region so a caller can chain the next step. Smaller
 * helpers unwrap iterators to raw pointers, store pointers, build two-field pairs, swap ints, copy
 * a composite template record and zero a three-word header.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Copies a two-int record from value into the storage at _Ptr; the allocator argument is never
    /// read. For value holding (7, 9), 7 lands in _Ptr[0] and 9 in _Ptr[1]. value must be readable
    /// whenever _Ptr is non-null, because nothing checks it.
    /// </summary>
    internal static unsafe void hfw(std.atz* _Al, cv.acs* _Ptr, cv.acs* value)
    {
        // Saved so the cleanup call in finally receives the address that was passed in.
        cv.acs* original = _Ptr;
        bool constructed = false;
        try
        {
            // A null destination means there is nothing to construct; the flag is set before
            // returning so the finally block skips delete.
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            // Because the flag is set only after both writes, delete runs only when an exception
            // escapes one of the writes.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Returns its argument unchanged, so a caller can forward a pointer without any conversion or
    /// copy.
    /// </summary>
    internal static unsafe cv.acs* hfx(cv.acs* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same two-int construction as hfw, with the same null skip and cleanup guard.
    /// </summary>
    internal static unsafe void hfy(std.atz* _Al, cv.acs* _Ptr, cv.acs* value)
    {
        cv.acs* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Returns true for any pair of arguments without reading either one.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool hfz(std.ato* _Left, std.ato* _Right)
    {
        return true;
    }

    /// <summary>
    /// Copies two-int records front to back from [_First, _Last) to _Dest and returns the address
    /// just past the last record written. With three records the loop runs three times and the
    /// result is _Dest plus six ints; when _First equals _Last nothing is copied and _Dest comes
    /// back. The span must be a whole number of records, since the loop stops only when source
    /// equals _Last exactly.
    /// </summary>
    internal static unsafe cv.acs* hgb(cv.acs* _First, cv.acs* _Last, cv.acs* _Dest, std._General_ptr_iterator_tag tag)
    {
        int* source = (int*)_First;
        int* target = (int*)_Dest;
        while (source != (int*)_Last)
        {
            target[0] = source[0];
            target[1] = source[1];
            target += 2;
            source += 2;
        }
        return (cv.acs*)target;
    }

    /// <summary>
    /// Two-int construction identical to hfw.
    /// </summary>
    internal static unsafe void hgd(std.atz* _Al, cv.acs* _Ptr, cv.acs* value)
    {
        cv.acs* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe std.ato* hge(std.ato* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Writes zero into the first three ints of target and returns target; neither _Val1 nor the
    /// tag is read, so the result is the same whatever they hold.
    /// </summary>
    internal static unsafe std.aki* hgf(std.aki* target, std._One_then_variadic_args_t tag, std.ato* _Val1)
    {
        ((int*)target)[0] = 0;
        ((int*)target)[1] = 0;
        ((int*)target)[2] = 0;
        return target;
    }

    /// <summary>
    /// Copies one float into _Ptr when _Ptr is non-null. A null destination is skipped and value is
    /// then not read. No cleanup guard is used here because a single assignment cannot leave a
    /// record half-written.
    /// </summary>
    internal static unsafe void hgh(std.akn* _Al, float* _Ptr, float* value)
    {
        if (_Ptr != null)
        {
            *_Ptr = *value;
        }
    }

    internal static unsafe int* hgj(int* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same null-checked single-value copy as hgh, for ints.
    /// </summary>
    internal static unsafe void hgk(std.ajt* _Al, int* _Ptr, int* value)
    {
        if (_Ptr != null)
        {
            *_Ptr = *value;
        }
    }

    internal static unsafe int* hgl(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void hgm(std.ajt* _Al, int* _Ptr, int* value)
    {
        if (_Ptr != null)
        {
            *_Ptr = *value;
        }
    }

    internal static unsafe std.awa* hgn(std.awa* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void hea(std.avr* left, std.avr* right, std.qm tag)
    {
    }

    internal static unsafe void hgo(std.avk* first, std.avk* last, std.avr* destination, std.ca tag)
    {
    }

    internal static unsafe std.atz* hgp(std.atz* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void hef(std.ato* left, std.ato* right, std.qm tag)
    {
    }

    internal static unsafe void hgs(std.avn* first, std.avn* last, std.avp* destination, std.ca tag)
    {
    }

    internal static unsafe void hgu(cv.acp* first, cv.acp* last, std.agc* destination, std.ca tag)
    {
    }

    /// <summary>
    /// Copies the int run [_First, _Last) to _Dest with memmove and returns the address just past
    /// the copy. memmove keeps overlapping ranges correct in either direction. For five ints the
    /// byte count is 20 and the result is _Dest plus five ints. _Last must not come before _First,
    /// because the difference is cast to uint and a negative span would become a very large count.
    /// </summary>
    internal static unsafe int* hgw(int* _First, int* _Last, int* _Dest, std.ahs* _Al)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, byteCount);
        return (int*)((byte*)_Dest + byteCount);
    }

    /// <summary>
    /// Reads the first word of the iterator as a pointer, giving the raw element address it holds;
    /// the iterator itself is not moved or changed.
    /// </summary>
    internal static unsafe std.avk* hgy(std.avc* iterator)
    {
        return *(std.avk**)iterator;
    }

    internal static unsafe std.avr* heq(std.avr* target, std.avr* _Right)
    {
        return target;
    }

    /// <summary>
    /// Assigns a four-int record from _Right to target field by field and returns target so
    /// assignments can chain. Self-assignment leaves the record unchanged, because each int is read
    /// before the same slot is written.
    /// </summary>
    internal static unsafe std.avk* hgz(std.avk* target, std.avk* _Right)
    {
        ((int*)target)[0] = ((int*)_Right)[0];
        ((int*)target)[1] = ((int*)_Right)[1];
        ((int*)target)[2] = ((int*)_Right)[2];
        ((int*)target)[3] = ((int*)_Right)[3];
        return target;
    }

    /// <summary>
    /// Unwraps the iterator to its stored cv.acp pointer, in the same way as hgy.
    /// </summary>
    internal static unsafe cv.acp* hha(std.avd* iterator)
    {
        return *(cv.acp**)iterator;
    }

    internal static unsafe std.ato* gfs(std.ato* target, std.ato* _Right)
    {
        return target;
    }

    /// <summary>
    /// Unwraps an int iterator to its stored element pointer.
    /// </summary>
    internal static unsafe int* hhb(std.ave* iterator)
    {
        return *(int**)iterator;
    }

    /// <summary>
    /// Returns true for any two arguments without reading them; hhe below does the same.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool hhd(std.awa* left, std.awa* right)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool hhe(std.atz* left, std.atz* right)
    {
        return true;
    }

    internal static unsafe std.avk* hhi(std.avk* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Stores _Src into the slot at _Dest and returns _Dest, so a caller can update a pointer
    /// variable and keep working with its address.
    /// </summary>
    internal static unsafe std.avk** hhk(std.avk** _Dest, std.avk* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    /// <summary>
    /// Four-int counterpart of hfw: constructs a copy of value at _Ptr unless _Ptr is null, with
    /// the flag and the finally guard arranged the same way.
    /// </summary>
    internal static unsafe void hhl(std.awa* allocator, std.avk* _Ptr, std.avk* value)
    {
        std.avk* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            // The flag is set only after all four writes. An exception part-way through leaves it
            // false, and the storage then goes to delete.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Constructs a five-int record, with the same null skip and cleanup rule as the four-int form.
    /// </summary>
    internal static unsafe void hhn(std.awd* allocator, std.avn* _Ptr, std.avn* value)
    {
        std.avn* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            ((int*)_Ptr)[4] = ((int*)value)[4];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Identical to hhn.
    /// </summary>
    internal static unsafe void hho(std.awd* allocator, std.avn* _Ptr, std.avn* value)
    {
        std.avn* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            ((int*)_Ptr)[4] = ((int*)value)[4];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Four-int construction for cv.acp records, with the same guard as hhl.
    /// </summary>
    internal static unsafe void hhp(std.akm* allocator, cv.acp* _Ptr, cv.acp* value)
    {
        cv.acp* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Identical to hhp.
    /// </summary>
    internal static unsafe void hhq(std.akm* allocator, cv.acp* _Ptr, cv.acp* value)
    {
        cv.acp* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Same two-int construction as hfw.
    /// </summary>
    internal static unsafe void hhr(std.atz* allocator, cv.acs* _Ptr, cv.acs* value)
    {
        cv.acs* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe void hhs(std.atz* allocator, cv.acs* _Ptr, cv.acs* value)
    {
        cv.acs* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe cv.acs* hht(cv.acs* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Writes _Src into *_Dest and returns _Dest; this is the two-int-record version of hhk.
    /// </summary>
    internal static unsafe cv.acs** hhv(cv.acs** _Dest, cv.acs* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe void hhw(std.atz* allocator, cv.acs* _Ptr, cv.acs* value)
    {
        cv.acs* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe void hhz(std.akn* allocator, float* _Ptr, float* value)
    {
        if (_Ptr != null)
        {
            *_Ptr = *value;
        }
    }

    internal static unsafe void hia(std.ajt* allocator, int* _Ptr, int* value)
    {
        if (_Ptr != null)
        {
            *_Ptr = *value;
        }
    }

    internal static unsafe void hib(std.ajt* allocator, int* _Ptr, int* value)
    {
        if (_Ptr != null)
        {
            *_Ptr = *value;
        }
    }

    internal static unsafe std.avn* hid(std.avn* _Src)
    {
        return _Src;
    }

    internal static unsafe std.avn** hif(std.avn** _Dest, std.avn* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe cv.acp* hig(cv.acp* _Src)
    {
        return _Src;
    }

    internal static unsafe cv.acp** hii(cv.acp** _Dest, cv.acp* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    /// <summary>
    /// Forward memmove copy identical to hgw; the allocator argument is not read.
    /// </summary>
    internal static unsafe int* hik(int* _First, int* _Last, int* _Dest, std.ahs* _Al)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, byteCount);
        return (int*)((byte*)_Dest + byteCount);
    }

    internal static unsafe std.avr* hil(std.avr* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ato* him(std.ato* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies four ints from source into target and returns target, as hgz does.
    /// </summary>
    internal static unsafe std.avk* iiw(std.avk* target, std.avk* source)
    {
        ((int*)target)[0] = ((int*)source)[0];
        ((int*)target)[1] = ((int*)source)[1];
        ((int*)target)[2] = ((int*)source)[2];
        ((int*)target)[3] = ((int*)source)[3];
        return target;
    }

    /// <summary>
    /// Five-int record assignment that returns target for chaining.
    /// </summary>
    [SpecialName]
    internal static unsafe std.avn* hip(std.avn* target, std.avn* source)
    {
        ((int*)target)[0] = ((int*)source)[0];
        ((int*)target)[1] = ((int*)source)[1];
        ((int*)target)[2] = ((int*)source)[2];
        ((int*)target)[3] = ((int*)source)[3];
        ((int*)target)[4] = ((int*)source)[4];
        return target;
    }

    /// <summary>
    /// Unwraps the iterator's stored element pointer without advancing it.
    /// </summary>
    internal static unsafe std.avk* hiq(std.avf* iterator)
    {
        return *(std.avk**)iterator;
    }

    internal static unsafe cv.acs* hir(std.avg* iterator)
    {
        return *(cv.acs**)iterator;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* hjz(std._Really_trivial_ptr_iterator_tag* target, int** first, int** last)
    {
        return target;
    }

    /// <summary>
    /// Same forward memmove copy as hgw; the two tag arguments only select this overload and are
    /// never read.
    /// </summary>
    internal static unsafe int* hka(int* _First, int* _Last, int* _Dest, std.ahs* allocator, std._Really_trivial_ptr_iterator_tag tag, std.ca category)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, byteCount);
        return (int*)((byte*)_Dest + byteCount);
    }

    [SpecialName]
    internal static unsafe std.avk* hio(std.avk* target, std.avk* source)
    {
        ((int*)target)[0] = ((int*)source)[0];
        ((int*)target)[1] = ((int*)source)[1];
        ((int*)target)[2] = ((int*)source)[2];
        ((int*)target)[3] = ((int*)source)[3];
        return target;
    }

    internal static unsafe std.avk* iiv(std.avk* target, std.avk* _Right)
    {
        ((int*)target)[0] = ((int*)_Right)[0];
        ((int*)target)[1] = ((int*)_Right)[1];
        ((int*)target)[2] = ((int*)_Right)[2];
        ((int*)target)[3] = ((int*)_Right)[3];
        return target;
    }

    internal static unsafe std.avk* hki(std.avk* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.avn* hkj(std.avn* _Arg)
    {
        return _Arg;
    }

    internal static unsafe cv.acp* hkk(cv.acp* _Arg)
    {
        return _Arg;
    }

    internal static unsafe cv.acs* hkl(cv.acs* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Passes both record pointers unchanged to hmh and does no work of its own.
    /// </summary>
    internal static unsafe void hkn(std.avk* _Left, std.avk* _Right)
    {
        hmh(_Left, _Right);
    }

    /// <summary>
    /// Fills a two-field pair from two pointer slots. Each slot is read as one 32-bit int, so the
    /// stored values equal the pointers only when pointers are four bytes wide, as in a 32-bit
    /// process. Returns pair.
    /// </summary>
    internal static unsafe std.awf* hko(std.awf* pair, std.avk** _Val1, std.avk** _Val2)
    {
        ((int*)pair)[0] = *(int*)_Val1;
        ((int*)pair)[1] = *(int*)_Val2;
        return pair;
    }

    /// <summary>
    /// Copies four-int records back to front; both _Last and _Dest mark range ends. On each step
    /// both pointers first move back one record and then the copy happens, which keeps the result
    /// correct when the destination overlaps the source further to the right. For two records the
    /// loop runs twice and returns _Dest minus eight ints, which is the start of the written range.
    /// </summary>
    internal static unsafe std.avk* hkr(std.avk* _First, std.avk* _Last, std.avk* _Dest)
    {
        int* source = (int*)_Last;
        int* target = (int*)_Dest;
        while (source != (int*)_First)
        {
            source -= 4;
            target -= 4;
            target[0] = source[0];
            target[1] = source[1];
            target[2] = source[2];
            target[3] = source[3];
        }
        return (std.avk*)target;
    }

    /// <summary>
    /// Hands both pointers to hlq and does nothing itself.
    /// </summary>
    internal static unsafe void hkt(cv.acp* _Left, cv.acp* _Right)
    {
        hlq(_Left, _Right);
    }

    /// <summary>
    /// Same pair construction as hko, here for cv.acp pointer slots.
    /// </summary>
    internal static unsafe std.awg* hku(std.awg* pair, cv.acp** _Val1, cv.acp** _Val2)
    {
        ((int*)pair)[0] = *(int*)_Val1;
        ((int*)pair)[1] = *(int*)_Val2;
        return pair;
    }

    /// <summary>
    /// Backward four-int range copy identical to hkr, for cv.acp records.
    /// </summary>
    internal static unsafe cv.acp* hkx(cv.acp* _First, cv.acp* _Last, cv.acp* _Dest)
    {
        int* source = (int*)_Last;
        int* target = (int*)_Dest;
        while (source != (int*)_First)
        {
            source -= 4;
            target -= 4;
            target[0] = source[0];
            target[1] = source[1];
            target[2] = source[2];
            target[3] = source[3];
        }
        return (cv.acp*)target;
    }

    /// <summary>
    /// Exchanges two ints through a temporary; with *_Left at 3 and *_Right at 8, they end as 8 and
    /// 3. Passing the same address twice leaves the value unchanged.
    /// </summary>
    internal static unsafe void hkz(int* _Left, int* _Right)
    {
        int temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Pair construction as in hko, here for int pointer slots.
    /// </summary>
    internal static unsafe std.awh* hla(std.awh* pair, int** _Val1, int** _Val2)
    {
        ((int*)pair)[0] = *(int*)_Val1;
        ((int*)pair)[1] = *(int*)_Val2;
        return pair;
    }

    /// <summary>
    /// Backward memmove in which _Dest marks the end of the destination. The block is placed at
    /// _Dest minus the span, and memmove's return value, which is that start address, becomes the
    /// result. For three ints the span is 12 bytes and the result is _Dest minus three ints.
    /// </summary>
    internal static unsafe int* hld(int* _First, int* _Last, int* _Dest)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        return (int*)memmove((byte*)_Dest - byteCount, _First, byteCount);
    }

    /// <summary>
    /// Four-int construction, the same as hhl.
    /// </summary>
    internal static unsafe void hle(std.avr* allocator, std.avk* _Ptr, std.avk* value)
    {
        std.avk* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe void hlf(std.avr* allocator, std.avk* _Ptr, std.avk* value)
    {
        std.avk* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Five-int construction with the same null skip and finally guard.
    /// </summary>
    internal static unsafe void hlg(std.avp* allocator, std.avn* _Ptr, std.avn* value)
    {
        std.avn* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            ((int*)_Ptr)[4] = ((int*)value)[4];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Four-int construction for cv.acp records.
    /// </summary>
    internal static unsafe void hlh(std.agc* allocator, cv.acp* _Ptr, cv.acp* value)
    {
        cv.acp* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Forward memmove copy that returns the end of the destination, as in hgw.
    /// </summary>
    internal static unsafe int* hli(int* _First, int* _Last, int* _Dest)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, byteCount);
        return (int*)((byte*)_Dest + byteCount);
    }

    /// <summary>
    /// Same forwarding to hmh as hkn.
    /// </summary>
    internal static unsafe void hlk(std.avk* _Left, std.avk* _Right)
    {
        hmh(_Left, _Right);
    }

    internal static unsafe std.avk** hll(std.avk** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Backward four-int copy identical to hkr; the tag only selects this overload.
    /// </summary>
    internal static unsafe std.avk* hlo(std.avk* _First, std.avk* _Last, std.avk* _Dest, std._General_ptr_iterator_tag tag)
    {
        int* source = (int*)_Last;
        int* target = (int*)_Dest;
        while (source != (int*)_First)
        {
            source -= 4;
            target -= 4;
            target[0] = source[0];
            target[1] = source[1];
            target[2] = source[2];
            target[3] = source[3];
        }
        return (std.avk*)target;
    }

    internal static unsafe cv.acp** hlr(cv.acp** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same backward copy as hkx.
    /// </summary>
    internal static unsafe cv.acp* hlu(cv.acp* _First, cv.acp* _Last, cv.acp* _Dest, std._General_ptr_iterator_tag tag)
    {
        int* source = (int*)_Last;
        int* target = (int*)_Dest;
        while (source != (int*)_First)
        {
            source -= 4;
            target -= 4;
            target[0] = source[0];
            target[1] = source[1];
            target[2] = source[2];
            target[3] = source[3];
        }
        return (cv.acp*)target;
    }

    internal static unsafe int** hlw(int** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Backward memmove identical to hld; the tag is not read.
    /// </summary>
    internal static unsafe int* hlz(int* _First, int* _Last, int* _Dest, std._Trivially_copyable_ptr_iterator_tag tag)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        return (int*)memmove((byte*)_Dest - byteCount, _First, byteCount);
    }

    internal static unsafe std.avk* hma(std.avk* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Four-int construction as in hhl.
    /// </summary>
    internal static unsafe void hmb(std.awa* _Al, std.avk* _Ptr, std.avk* value)
    {
        std.avk* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe std.avk* hmc(std.avk* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void hmd(std.awa* _Al, std.avk* _Ptr, std.avk* value)
    {
        std.avk* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe std.avn* hme(std.avn* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Five-int construction with the same guard as hhn.
    /// </summary>
    internal static unsafe void hmf(std.awd* _Al, std.avn* _Ptr, std.avn* value)
    {
        std.avn* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            ((int*)_Ptr)[4] = ((int*)value)[4];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Four-int construction for cv.acp records.
    /// </summary>
    internal static unsafe void hmg(std.akm* _Al, cv.acp* _Ptr, cv.acp* value)
    {
        cv.acp* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Same backward memmove as hld.
    /// </summary>
    internal static unsafe int* hmi(int* _First, int* _Last, int* _Dest)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        return (int*)memmove((byte*)_Dest - byteCount, _First, byteCount);
    }

    internal static unsafe void hmj(std.awa* allocator, std.avk* _Ptr, std.avk* value)
    {
        std.avk* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Identical to hmj.
    /// </summary>
    internal static unsafe void hmk(std.awa* allocator, std.avk* _Ptr, std.avk* value)
    {
        std.avk* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe void hml(std.awd* allocator, std.avn* _Ptr, std.avn* value)
    {
        std.avn* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            ((int*)_Ptr)[4] = ((int*)value)[4];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    internal static unsafe void hmm(std.akm* allocator, cv.acp* _Ptr, cv.acp* value)
    {
        cv.acp* original = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
                return;
            }
            ((int*)_Ptr)[0] = ((int*)value)[0];
            ((int*)_Ptr)[1] = ((int*)value)[1];
            ((int*)_Ptr)[2] = ((int*)value)[2];
            ((int*)_Ptr)[3] = ((int*)value)[3];
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(original, _Ptr);
            }
        }
    }

    /// <summary>
    /// Five-int assignment like hip, returning target.
    /// </summary>
    internal static unsafe std.avn* iix(std.avn* target, std.avn* source)
    {
        ((int*)target)[0] = ((int*)source)[0];
        ((int*)target)[1] = ((int*)source)[1];
        ((int*)target)[2] = ((int*)source)[2];
        ((int*)target)[3] = ((int*)source)[3];
        ((int*)target)[4] = ((int*)source)[4];
        return target;
    }

    internal static unsafe cv.abt* hmr(cv.abt* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Calls the nine-argument hms overload with the four trailing values set to zero and the final
    /// flag set to false, so only the data path, language and engine mode vary. That overload's
    /// result is returned unchanged.
    /// </summary>
    internal static unsafe int hms(tesseract.TessBaseAPI* api, sbyte* datapath, sbyte* language, tesseract.OcrEngineMode oem)
    {
        return hms(api, datapath, language, oem, 0, 0, 0, 0, false);
    }

    /// <summary>
    /// Copies a template record in three parts: the Json.Value at its start through dzs, then the
    /// two cv.Mat members at byte offsets 16 and 72 through ifv, and finally returns target. These
    /// offsets encode the native layout, so adding, removing or reordering fields means updating
    /// both. The gap of 72 minus 16 gives 56 bytes to the first matrix.
    /// </summary>
    internal static unsafe K12TemplateMaker* hmu(K12TemplateMaker* target, K12TemplateMaker* source)
    {
        dzs((Json.Value*)target, (Json.Value*)source);
        ifv((cv.Mat*)((byte*)target + 16), (cv.Mat*)((byte*)source + 16));
        ifv((cv.Mat*)((byte*)target + 72), (cv.Mat*)((byte*)source + 72));
        return target;
    }

    /// <summary>
    /// Delegates entirely to hnn with the same vector pointer.
    /// </summary>
    internal static unsafe void hna(std.aws* vector)
    {
        hnn(vector);
    }

    /// <summary>
    /// Sets the first three int-sized words of the vector header to zero and returns the same
    /// pointer, so the reset can be chained into a larger construction.
    /// </summary>
    internal static unsafe std.aws* hnb(std.aws* vector)
    {
        ((int*)vector)[0] = 0;
        ((int*)vector)[1] = 0;
        ((int*)vector)[2] = 0;
        return vector;
    }
}
