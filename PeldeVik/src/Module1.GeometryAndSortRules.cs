/*
 * Low-level helpers that work on raw memory at fixed byte offsets and hold addresses as 4-byte
 * ints. They zero small structures, return their argument unchanged, and copy ranges with memmove.
 * A per-type set of value handlers streams or copies a value that is kept inline in a
 * pointer-sized slot. Float and double math wrappers widen the argument to double, call
 * System.Math, and narrow the result back. The rest covers geometry helpers, boolean ordering
 * predicates on points, pairs and rectangles (true when the first argument goes before the
 * second), and small begin/end range helpers.
 */
using std;
using System;

internal partial class Module1
{
	/// <summary>
	/// Zeroes the three 4-byte words at offsets 0, 4 and 8 and returns the same pointer. The tag
	/// and _Val_1 arguments are not read.
	/// </summary>
	internal static unsafe std.aic* fji(std.aic* _This, std._One_then_variadic_args_t tag, std.afu* _Val_1)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	internal static unsafe std.ahs* fjk(std.ahs* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ajr* fjl(std.ajr* _This, std._One_then_variadic_args_t tag, std.ahs* _Val_1)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	internal static unsafe std.aie* fjn(std.aie* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ajt* fjo(std.ajt* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void fhm(std.sd* _Left, std.sd* _Right, std.ca unused)
	{
	}

	/// <summary>
	/// Calls fqi on each 144-byte element from _First up to but not including _Last. Equal pointers
	/// mean an empty range, and nothing is called. _Last must lie a whole number of 144-byte
	/// elements after _First. For example, a 432-byte span gives three calls.
	/// </summary>
	internal static unsafe void fjp(cv.detail.CameraParams* _First, cv.detail.CameraParams* _Last, std.afu* _Al, std.qm strategy)
	{
		if (_First != _Last)
		{
			do
			{
				fqi(_First);
				_First = (cv.detail.CameraParams*)((byte*)_First + 144);
			} while (_First != _Last);
		}
	}

	internal static unsafe void fjq(std.alb* _Al, std.aik** _Ptr)
	{
	}

	internal static unsafe void fjr(float* _Arg, float* last, std.aiq* allocator, std.ca unused)
	{
	}

	internal static unsafe void fjs(int* _Arg, int* last, std.ahs* allocator, std.ca unused)
	{
	}

	internal static unsafe void fjt(std.alb* _Al, cv.detail.GraphEdge* _Ptr)
	{
	}

	internal static unsafe std.akc* fju(std.akc* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Clears both words first, then stores the result of ffa(_This, 0, 0), narrowed to int, into
	/// word 0.
	/// </summary>
	internal static unsafe std.afy* fjv(std.afy* _This, std.akc* _Al)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)_This = (int)ffa(_This, 0U, 0);
		return _This;
	}

	internal static unsafe std.alb* fjx(std.alb* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.aik** fjy(std.aik** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the 4-byte value held in _Old_ptr into _Ptr. A null target is skipped and nothing is
	/// written.
	/// </summary>
	internal static unsafe void fjz(std.alb* _Al, std.aik** _Ptr, std.aik** _Old_ptr)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)_Old_ptr;
		}
	}

	internal static unsafe uint fkk(cvflann.anyimpl.aod* policy)
	{
		return 4U;
	}

	/// <summary>
	/// The int value lives inline in the slot itself, so the slot is read directly and handed to
	/// eut for output.
	/// </summary>
	internal static unsafe void fkl(cvflann.anyimpl.aof* policy, std.ro* _Out, void** _Src)
	{
		eut(_Out, *(int*)_Src);
	}

	/// <summary>
	/// Returns the slot's own address rather than what it holds, because the value is stored inline
	/// in the slot.
	/// </summary>
	internal static unsafe void* fkm(cvflann.anyimpl.aof* policy, void** _Src)
	{
		void* result = (void*)_Src;
		return result;
	}

	internal static unsafe void* ifn(cvflann.anyimpl.aof* policy, void** _Src)
	{
		return (void*)_Src;
	}

	/// <summary>
	/// Copies one 4-byte word from the source slot to the destination slot.
	/// </summary>
	internal static unsafe void fkn(cvflann.anyimpl.aof* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	internal static unsafe void fko(cvflann.anyimpl.aof* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	/// <summary>
	/// Here _Src points straight at the value, not at a slot. The value is written only when _Dest
	/// is non-null.
	/// </summary>
	internal static unsafe void fkp(cvflann.anyimpl.aof* policy, void* _Src, void** _Dest)
	{
		if (_Dest != null)
		{
			*(int*)_Dest = *(int*)_Src;
		}
	}

	internal static unsafe void fkq(cvflann.anyimpl.aof* policy, void** value)
	{
	}

	internal static unsafe std.aif* fkr(std.aif* _This)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	internal static unsafe std.afu* fks(std.afu* _This, std.afu* _Right)
	{
		return _This;
	}

	/// <summary>
	/// Returns true when the two iterators hold different addresses in word 0.
	/// </summary>
	internal static unsafe bool fku(std.aan* _This, std.aan* _Right)
	{
		return (*(int*)_This == *(int*)_Right) == false;
	}

	/// <summary>
	/// Reads the address stored in word 0 and steps 8 bytes past it. For example, a stored 4096
	/// yields 4104.
	/// </summary>
	internal static unsafe cv.detail.GraphEdge* fkv(std.aan* _This)
	{
		return (cv.detail.GraphEdge*)(*(int*)_This + 8);
	}

	internal static unsafe std.ahs* fkx(std.ahs* _This, std.ahs* _Right)
	{
		return _This;
	}

	internal static unsafe std.sd* fky(std.sd* _This, std.sd* _Right)
	{
		return _This;
	}

	internal static unsafe std.aik* fkz(std.aay* _This)
	{
		return (std.aik*)(*(int*)_This);
	}

	internal static unsafe std.akk* fla(std.akk* _This, std.akk* _Right)
	{
		return _This;
	}

	internal static unsafe std.akr* flb(std.akr* _This, std.akr* _Right)
	{
		return _This;
	}

	internal static unsafe cv.detail.CameraParams* fle(cv.detail.CameraParams* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Stores _Src's address as a 4-byte int into *_Dest and returns _Dest.
	/// </summary>
	internal static unsafe cv.detail.CameraParams** flg(cv.detail.CameraParams** _Dest, cv.detail.CameraParams* _Src)
	{
		*(int*)_Dest = (int)_Src;
		return _Dest;
	}

	internal static unsafe int* fli(int* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Byte count is the pointer difference, and memmove tolerates overlapping ranges. The return
	/// value points one past the last written int. For example, five ints are 20 bytes, and the
	/// result is _Dest + 5. An empty range copies 0 bytes and returns _Dest.
	/// </summary>
	internal static unsafe int* flj(int* _First, int* _Last, int* _Dest, std.ahs* _Al)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, num);
		return (int*)((byte*)_Dest + num);
	}

	internal static unsafe int** flk(int** _Dest, int* _Src)
	{
		*(int*)_Dest = (int)_Src;
		return _Dest;
	}

	internal static unsafe cv.detail.CameraParams* fll(cv.detail.CameraParams* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void flm(std.afu* _Al, cv.detail.CameraParams* _Ptr)
	{
		fqi(_Ptr);
	}

	internal static unsafe void fln(std.alb* _Al, std.aik** _Ptr)
	{
	}

	internal static unsafe void flo(std.alb* _Al, cv.detail.GraphEdge* _Ptr)
	{
	}

	internal static unsafe std.ala* flp(std.ala* _This, std._One_then_variadic_args_t tag, std.akc* _Val_1)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		return _This;
	}

	internal static unsafe void flr(std.alb* _Al, std.aik** _Ptr, std.aik** _Ptr_container)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)_Ptr_container;
		}
	}

	internal static unsafe std.afu* fls(std.afu* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ahs* flt(std.ahs* _Arg)
	{
		return _Arg;
	}

	internal static unsafe uint fmc(cvflann.anyimpl.aos* policy)
	{
		return 4U;
	}

	internal static unsafe uint fme(cvflann.anyimpl.aot* policy)
	{
		return 1U;
	}

	internal static unsafe uint fmg(cvflann.anyimpl.aou* policy)
	{
		return 4U;
	}

	internal static unsafe uint fmi(cvflann.anyimpl.aov* policy)
	{
		return 4U;
	}

	internal static unsafe cv.detail.CameraParams* fmj(std.aag* _This)
	{
		return (cv.detail.CameraParams*)(*(int*)_This);
	}

	internal static unsafe std.akc* fmk(std.akc* _This, std.akc* _Right)
	{
		return _This;
	}

	/// <summary>
	/// Treats the first byte of the slot as a bool, where any non-zero value means true, and writes
	/// it through hvt.
	/// </summary>
	internal static unsafe void fmm(cvflann.anyimpl.aow* policy, std.ro* _Out, void** _Src)
	{
		hvt(_Out, *(byte*)_Src != 0);
	}

	internal static unsafe void* fmn(cvflann.anyimpl.aow* policy, void** _Src)
	{
		void* result = (void*)_Src;
		return result;
	}

	internal static unsafe void* ifo(cvflann.anyimpl.aow* policy, void** _Src)
	{
		return (void*)_Src;
	}

	internal static unsafe void fmo(cvflann.anyimpl.aow* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	internal static unsafe void fmp(cvflann.anyimpl.aow* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	/// <summary>
	/// Copies only a single byte, which matches the one-byte value that fmm reads from this slot.
	/// </summary>
	internal static unsafe void fmq(cvflann.anyimpl.aow* policy, void* _Src, void** _Dest)
	{
		if (_Dest != null)
		{
			*(byte*)_Dest = *(byte*)_Src;
		}
	}

	internal static unsafe void fmr(cvflann.anyimpl.aow* policy, void** value)
	{
	}

	/// <summary>
	/// Reads the slot's inline bits as a float and writes them through hvt.
	/// </summary>
	internal static unsafe void fms(cvflann.anyimpl.aox* policy, std.ro* _Out, void** _Src)
	{
		hvt(_Out, *(float*)_Src);
	}

	internal static unsafe void* fmu(cvflann.anyimpl.aox* policy, void** _Src)
	{
		void* result = (void*)_Src;
		return result;
	}

	internal static unsafe void* ifp(cvflann.anyimpl.aox* policy, void** _Src)
	{
		return (void*)_Src;
	}

	internal static unsafe void fmv(cvflann.anyimpl.aox* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	internal static unsafe void fmw(cvflann.anyimpl.aox* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	/// <summary>
	/// Copies the value as a float when _Dest is non-null.
	/// </summary>
	internal static unsafe void fmx(cvflann.anyimpl.aox* policy, void* _Src, void** _Dest)
	{
		if (_Dest != null)
		{
			*(float*)_Dest = *(float*)_Src;
		}
	}

	internal static unsafe void fmy(cvflann.anyimpl.aox* policy, void** value)
	{
	}

	/// <summary>
	/// Reads the slot's inline bits as an unsigned int for output.
	/// </summary>
	internal static unsafe void fmz(cvflann.anyimpl.aoy* policy, std.ro* _Out, void** _Src)
	{
		hvt(_Out, *(uint*)_Src);
	}

	internal static unsafe void* fna(cvflann.anyimpl.aoy* policy, void** _Src)
	{
		void* result = (void*)_Src;
		return result;
	}

	internal static unsafe void* ifq(cvflann.anyimpl.aoy* policy, void** _Src)
	{
		return (void*)_Src;
	}

	internal static unsafe void fnb(cvflann.anyimpl.aoy* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	internal static unsafe void fnc(cvflann.anyimpl.aoy* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	internal static unsafe void fnd(cvflann.anyimpl.aoy* policy, void* _Src, void** _Dest)
	{
		if (_Dest != null)
		{
			*(int*)_Dest = *(int*)_Src;
		}
	}

	internal static unsafe void fne(cvflann.anyimpl.aoy* policy, void** value)
	{
	}

	/// <summary>
	/// Reads the slot's inline bits as a signed int for output.
	/// </summary>
	internal static unsafe void fnf(cvflann.anyimpl.aoz* policy, std.ro* _Out, void** _Src)
	{
		hvt(_Out, *(int*)_Src);
	}

	internal static unsafe void* fng(cvflann.anyimpl.aoz* policy, void** _Src)
	{
		void* result = (void*)_Src;
		return result;
	}

	internal static unsafe void* ifr(cvflann.anyimpl.aoz* policy, void** _Src)
	{
		return (void*)_Src;
	}

	internal static unsafe void fnh(cvflann.anyimpl.aoz* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	internal static unsafe void fni(cvflann.anyimpl.aoz* policy, void** _Src, void** _Dest)
	{
		*(int*)_Dest = *(int*)_Src;
	}

	internal static unsafe void fnj(cvflann.anyimpl.aoz* policy, void* _Src, void** _Dest)
	{
		if (_Dest != null)
		{
			*(int*)_Dest = *(int*)_Src;
		}
	}

	internal static unsafe void fnk(cvflann.anyimpl.aoz* policy, void** value)
	{
	}

	internal static unsafe int* fnl(std.aak* _This)
	{
		return (int*)(*(int*)_This);
	}

	internal static unsafe uint fnm(std.adx* allocator)
	{
		return 214748364U;
	}

	internal static unsafe uint fnn(std.akc* allocator, std._Nil nil)
	{
		return 214748364U;
	}

	internal static unsafe uint fno(std.alb* _Al)
	{
		return 214748364U;
	}

	internal static unsafe uint fnp(std.alb* _Al)
	{
		return 214748364U;
	}

	internal static unsafe std._Really_trivial_ptr_iterator_tag* fnz(std._Really_trivial_ptr_iterator_tag* _Iter, int** first, int** last)
	{
		return _Iter;
	}

	/// <summary>
	/// Same copy as flj: the iterator-tag and nil arguments are ignored, and the result is one past
	/// the last written int.
	/// </summary>
	internal static unsafe int* foa(int* _First, int* _Last, int* _Dest, std.ahs* _Al, std._Really_trivial_ptr_iterator_tag category, std.ca nil)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, num);
		return (int*)((byte*)_Dest + num);
	}

	internal static unsafe void fob(std.aie* _Al, cv.detail.CameraParams* _Ptr)
	{
		fqi(_Ptr);
	}

	internal static unsafe cv.detail.GraphEdge* foc(cv.detail.GraphEdge* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.akc* foe(std.akc* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Runs hwz to fill the element at _Ptr, and does nothing for a null _Ptr. The flag is set only
	/// after hwz returns. If hwz throws, the flag stays false and the finally block calls delete on
	/// the slot before the exception propagates. On success, nothing is released.
	/// </summary>
	internal static unsafe void fqd(std.afu* _Al, cv.detail.CameraParams* _Ptr, cv.detail.CameraParams* _Val)
	{
		cv.detail.CameraParams* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				hwz(_Ptr, _Val);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// memmove copy of [_First, _Last) to _Dest, returning the end of the written range.
	/// </summary>
	internal static unsafe int* fqe(int* _First, int* _Last, int* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, num);
		return (int*)((byte*)_Dest + num);
	}

	internal static unsafe void fqf(std.aie* _Al, cv.detail.CameraParams* _Ptr)
	{
		fqi(_Ptr);
	}

	/// <summary>
	/// Runs fqi on the object, then frees its 144 bytes only when bit 0 of _Flags is set. Flags 1
	/// both tears down and frees, while flags 0 tears down in place. The original address is
	/// returned either way.
	/// </summary>
	internal static unsafe void* fqh(cv.detail.CameraParams* _This, uint _Flags)
	{
		fqi(_This);
		void* result = (void*)_This;
		if ((_Flags & 1U) != 0U)
		{
			delete((void*)_This, 144U);
		}
		return result;
	}

	internal static unsafe cv.detail.CameraParams* fqj(cv.detail.CameraParams* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same guarded construction as fqd. If hwz throws, the finally block releases the slot.
	/// </summary>
	internal static unsafe void fqk(std.aie* _Al, cv.detail.CameraParams* _Ptr, cv.detail.CameraParams* _Val)
	{
		cv.detail.CameraParams* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				hwz(_Ptr, _Val);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void fqm(std.aie* _Al, cv.detail.CameraParams* _Ptr, cv.detail.CameraParams* _Val)
	{
		cv.detail.CameraParams* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				hwz(_Ptr, _Val);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Copies seven 4-byte words, 28 bytes in all. The first word is copied as a float and the rest
	/// as raw int bit patterns.
	/// </summary>
	internal static unsafe cv.KeyPoint* fqo(cv.KeyPoint* _This, cv.KeyPoint* _Right)
	{
		*(float*)_This = *(float*)_Right;
		*(int*)((byte*)_This + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)_This + 8) = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)_This + 12) = *(int*)((byte*)_Right + 12);
		*(int*)((byte*)_This + 16) = *(int*)((byte*)_Right + 16);
		*(int*)((byte*)_This + 20) = *(int*)((byte*)_Right + 20);
		*(int*)((byte*)_This + 24) = *(int*)((byte*)_Right + 24);
		return _This;
	}

	/// <summary>
	/// For types 0 through 3, writes the type into word 0 and fixed values into words 1 to 5. Any
	/// other type leaves the memory untouched but still returns the pointer.
	/// </summary>
	internal static unsafe K12CardTypeInfo* fqp(K12CardTypeInfo* _This, int type)
	{
		switch (type)
		{
		case 0:
			*(int*)_This = 0;
			*(int*)((byte*)_This + 12) = 59;
			*(int*)((byte*)_This + 16) = 40;
			*(int*)((byte*)_This + 20) = 18;
			*(int*)((byte*)_This + 4) = 6;
			*(int*)((byte*)_This + 8) = 4;
			break;
		case 1:
			*(int*)_This = 1;
			*(int*)((byte*)_This + 12) = 29;
			*(int*)((byte*)_This + 16) = 40;
			*(int*)((byte*)_This + 20) = 14;
			*(int*)((byte*)_This + 4) = 4;
			*(int*)((byte*)_This + 8) = 4;
			break;
		case 2:
			*(int*)_This = 2;
			*(int*)((byte*)_This + 12) = 55;
			*(int*)((byte*)_This + 16) = 37;
			*(int*)((byte*)_This + 20) = 18;
			*(int*)((byte*)_This + 4) = 6;
			*(int*)((byte*)_This + 8) = 4;
			break;
		case 3:
			*(int*)_This = 3;
			*(int*)((byte*)_This + 12) = 27;
			*(int*)((byte*)_This + 16) = 37;
			*(int*)((byte*)_This + 20) = 14;
			*(int*)((byte*)_This + 4) = 4;
			*(int*)((byte*)_This + 8) = 4;
			break;
		}
		return _This;
	}

	/// <summary>
	/// Widens to double for Math.Ceiling, then narrows back to float.
	/// </summary>
	internal static unsafe float ceilf(float _X)
	{
		return (float)Math.Ceiling((double)_X);
	}

	internal static unsafe float cosf(float _X)
	{
		return (float)Math.Cos((double)_X);
	}

	internal static unsafe float fabsf(float _X)
	{
		return Math.Abs(_X);
	}

	internal static unsafe float powf(float _X, float _Y)
	{
		return (float)Math.Pow((double)_X, (double)_Y);
	}

	internal static unsafe float sinf(float _X)
	{
		return (float)Math.Sin((double)_X);
	}

	internal static unsafe float sqrtf(float _X)
	{
		return (float)Math.Sqrt((double)_X);
	}

	internal static unsafe double abs(double _Xx)
	{
		return Math.Abs(_Xx);
	}

	/// <summary>
	/// An exponent of 2 is computed as a direct multiply and skips Math.Pow. For example, pow(3.0,
	/// 2) gives 9.0. Other exponents go through Math.Pow.
	/// </summary>
	internal static unsafe double pow(double _Xx, int _Yx)
	{
		if (_Yx == 2)
		{
			return _Xx * _Xx;
		}
		return Math.Pow(_Xx, (double)_Yx);
	}

	internal static unsafe float abs(float _Xx)
	{
		return Math.Abs(_Xx);
	}

	internal static unsafe float ceil(float _Xx)
	{
		return (float)Math.Ceiling((double)_Xx);
	}

	internal static unsafe float cos(float _Xx)
	{
		return (float)Math.Cos((double)_Xx);
	}

	internal static unsafe float fabs(float _Xx)
	{
		return Math.Abs(_Xx);
	}

	/// <summary>
	/// Squares in double precision before narrowing, so the multiply itself is done at the wider
	/// precision.
	/// </summary>
	internal static unsafe float pow(float _Xx, int _Yx)
	{
		if (_Yx == 2)
		{
			double num = (double)_Xx;
			return (float)(num * num);
		}
		return (float)Math.Pow((double)_Xx, (double)((float)_Yx));
	}

	internal static unsafe float sin(float _Xx)
	{
		return (float)Math.Sin((double)_Xx);
	}

	internal static unsafe float sqrt(float _Xx)
	{
		return (float)Math.Sqrt((double)_Xx);
	}

	/// <summary>
	/// Writes the flags into word 0 and the object's address into word 1. Words 2 and 3 are left as
	/// they were.
	/// </summary>
	internal static unsafe void fqt(cv._InputArray* _This, int _flags, void* _obj)
	{
		*(int*)_This = _flags;
		*(int*)((byte*)_This + 4) = (int)_obj;
	}

	/// <summary>
	/// Clears all four words, leaving empty flags and no object address.
	/// </summary>
	internal static unsafe cv._InputArray* fqu(cv._InputArray* _This)
	{
		*(int*)((byte*)_This + 8) = 0;
		*(int*)((byte*)_This + 8 + 4) = 0;
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		return _This;
	}

	/// <summary>
	/// Clears words 2 and 3, then stores a fixed flag word and the address of m.
	/// </summary>
	internal static unsafe cv._InputArray* fqu(cv._InputArray* _This, cv.Mat* m)
	{
		*(int*)((byte*)_This + 8) = 0;
		*(int*)((byte*)_This + 8 + 4) = 0;
		*(int*)_This = 16842752;
		*(int*)((byte*)_This + 4) = (int)m;
		return _This;
	}

	internal static unsafe void fqv(cv._InputArray* _This)
	{
	}

	internal static unsafe void fqx(cv._OutputArray* _This)
	{
	}

	/// <summary>
	/// Returns the low 12 bits of word 0. For example, 4101 (4096 + 5) yields 5.
	/// </summary>
	internal static unsafe int frc(cv.Mat* _This)
	{
		return *(int*)_This & 4095;
	}

	/// <summary>
	/// Takes bits 3 to 11 of word 0 and adds one. For example, 16 gives (16 &gt;&gt; 3) &amp; 511 =
	/// 2, so the result is 3.
	/// </summary>
	internal static unsafe int frd(cv.Mat* _This)
	{
		return ((*(int*)_This >> 3) & 511) + 1;
	}

	/// <summary>
	/// True when the word at offset 16 is zero, when frf returns 0, or when the word at offset 4 is
	/// zero. The tests short-circuit, so frf is not called once the first test holds.
	/// </summary>
	internal static unsafe bool fre(cv.Mat* _This)
	{
		return *(int*)((byte*)_This + 16) == 0 || frf(_This) == 0U || *(int*)((byte*)_This + 4) == 0;
	}

	/// <summary>
	/// Word 0 holds a base address, and entry i is 4·i bytes past it. For example, i = 2 gives base
	/// + 8.
	/// </summary>
	internal static unsafe int* fri(cv.MatSize* _This, int i)
	{
		return (int*)(i * 4 + *(int*)_This);
	}

	/// <summary>
	/// Returns the word at offset 4 as an unsigned value.
	/// </summary>
	internal static unsafe uint frj(cv.MatStep* _This)
	{
		return (uint)(*(int*)((byte*)_This + 4));
	}

	internal static unsafe void frk(cv._InputOutputArray* _This)
	{
	}

	/// <summary>
	/// Initialises the object through gcy with double.MaxValue as its value.
	/// </summary>
	internal static unsafe cv.abr* frl(cv.abr* _This)
	{
		gcy(_This, double.MaxValue);
		return _This;
	}

	/// <summary>
	/// fgetc returns -1 at end of file or on error. In that case *_Byte is left untouched and the
	/// method returns false. Otherwise the low byte is stored.
	/// </summary>
	internal static unsafe bool frm(sbyte* _Byte, _iobuf* _File)
	{
		int num = fgetc(_File);
		if (num == -1)
		{
			return false;
		}
		*_Byte = (sbyte)num;
		return true;
	}

	/// <summary>
	/// Succeeds unless fputc reports -1.
	/// </summary>
	internal static unsafe bool frn(sbyte _Byte, _iobuf* _File)
	{
		return fputc((int)_Byte, _File) != -1;
	}

	/// <summary>
	/// The sbyte is cast to byte before ungetc, so a negative byte such as -1 is pushed back as 255
	/// and is not confused with the -1 failure result.
	/// </summary>
	internal static unsafe bool fro(sbyte* _Byte, _iobuf* _File)
	{
		return ungetc((byte)(*_Byte), _File) != -1;
	}

	/// <summary>
	/// Computes the rectangle's centre. Each coordinate is the corner plus hxh applied to half the
	/// extent. For example, with x = 10 and width 30, x becomes hxh(15.0) + 10. The y coordinate
	/// uses offsets 4 and 12 in the same way.
	/// </summary>
	internal static unsafe cv.acs* frp(K12DetecterHelper* helper, cv.acs* _Pt, cv.acp* _Rect)
	{
		*(int*)_Pt = 0;
		*(int*)((byte*)_Pt + 4) = 0;
		*(int*)_Pt = hxh(*(int*)((byte*)_Rect + 8) * 0.5) + *(int*)_Rect;
		*(int*)((byte*)_Pt + 4) = hxh(*(int*)((byte*)_Rect + 12) * 0.5) + *(int*)((byte*)_Rect + 4);
		return _Pt;
	}

	/// <summary>
	/// Converts radians to degrees, then subtracts 90. For example, theta = π/2 gives 0, and theta
	/// = 0 gives -90.
	/// </summary>
	internal static unsafe double fru(K12DetecterHelper* helper, double theta)
	{
		return theta / 3.141592653589793 * 180.0 - 90.0;
	}

	/// <summary>
	/// Works on the member at byte offset 104, calling ful on it and then hvw.
	/// </summary>
	internal static unsafe void frx(std.afe* _This)
	{
		std.afe* ptr = (std.afe*)((byte*)_This + 104);
		ful(ptr);
		hvw((std.rs*)ptr);
	}

	/// <summary>
	/// Returns the cosine of the angle at pt0 between the vectors pt0→pt1 and pt0→pt2, computed as
	/// the dot product over the product of the two lengths. For example, pt0 = (0,0), pt1 = (1,0)
	/// and pt2 = (0,1) give 0. If pt1 or pt2 coincides with pt0, the division is 0/0 and yields
	/// NaN.
	/// </summary>
	internal static unsafe double fsg(cv.abp* pt1, cv.abp* pt2, cv.abp* pt0)
	{
		float num = *(float*)pt0;
		float num2 = *(float*)((byte*)pt0 + 4);
		double num3 = (double)(*(float*)pt1) - (double)num;
		double num4 = (double)(*(float*)((byte*)pt1 + 4)) - (double)num2;
		double num5 = (double)(*(float*)pt2) - (double)num;
		double num6 = (double)(*(float*)((byte*)pt2 + 4)) - (double)num2;
		return (num6 * num4 + num5 * num3) / Math.Sqrt((num6 * num6 + num5 * num5) * (num4 * num4 + num3 * num3));
	}

	/// <summary>
	/// Ascending float order.
	/// </summary>
	internal static bool SortRule_f(float f1, float f2)
	{
		return f1 < f2;
	}

	/// <summary>
	/// Orders by x, breaking ties by y.
	/// </summary>
	internal static unsafe bool PointSortRule_x(cv.acs* pt1, cv.acs* pt2)
	{
		int num = *(int*)pt1;
		int num2 = *(int*)pt2;
		return num < num2 || (num == num2 && *(int*)((byte*)pt1 + 4) < *(int*)((byte*)pt2 + 4));
	}

	/// <summary>
	/// Orders by y, breaking ties by x.
	/// </summary>
	internal static unsafe bool PointSortRule_y(cv.acs* pt1, cv.acs* pt2)
	{
		int num = *(int*)((byte*)pt1 + 4);
		int num2 = *(int*)((byte*)pt2 + 4);
		return num < num2 || (num == num2 && *(int*)pt1 < *(int*)pt2);
	}

	/// <summary>
	/// Compares x + y sums in double, so points with equal sums are equivalent. For example, (1,4)
	/// versus (3,1) gives 5 &lt; 4, which is false.
	/// </summary>
	internal static unsafe bool PointSortRule_xy(cv.abp* c1, cv.abp* c2)
	{
		float x = *(float*)c1;
		float num = *(float*)((byte*)c1 + 4);
		float x2 = *(float*)c2;
		float num2 = *(float*)((byte*)c2 + 4);
		return (double)num + (double)x < (double)num2 + (double)x2;
	}

	/// <summary>
	/// Descending order by the float at offset 8.
	/// </summary>
	internal static unsafe bool CircleSortRule_cDegree(cv.aln* c1, cv.aln* c2)
	{
		float num = *(float*)((byte*)c1 + 8);
		float num2 = *(float*)((byte*)c2 + 8);
		return num > num2;
	}

	/// <summary>
	/// Points whose y values differ by less than 20 count as the same row and are ordered by x.
	/// Otherwise they are ordered by y, then x. For example, (50,100) versus (10,115) differ by 15
	/// in y, so x decides and the result is false.
	/// </summary>
	internal static unsafe bool PointSortRule_yx(cv.acs* pt1, cv.acs* pt2)
	{
		int num = *(int*)((byte*)pt1 + 4);
		int num2 = *(int*)((byte*)pt2 + 4);
		if (Math.Abs(num - num2) < 20)
		{
			return *(int*)pt1 < *(int*)pt2;
		}
		return num < num2 || (num == num2 && *(int*)pt1 < *(int*)pt2);
	}

	/// <summary>
	/// The tolerance is half the smaller of the two ints at offsets 8 and 12, taken from pt1 only
	/// and using integer division. For example, 30 and 20 give a tolerance of 10. Then x values 100
	/// and 105 are within tolerance, so y decides.
	/// </summary>
	internal static unsafe bool PairSortRule_x(std.asf* pt1, std.asf* pt2)
	{
		int* num = (int*)((byte*)pt1 + 12);
		int* num2 = (int*)((byte*)pt1 + 8);
		int* ptr;
		if (*num >= *num2)
		{
			ptr = num2;
		}
		else
		{
			ptr = num;
		}
		float num3 = *(float*)pt1;
		float num4 = *(float*)pt2;
		if ((double)(float)Math.Abs((double)(float)((double)num3 - (double)num4)) < (double)(float)(*ptr / 2))
		{
			return *(float*)((byte*)pt1 + 4) < *(float*)((byte*)pt2 + 4);
		}
		return num3 < num4 || (num3 == num4 && *(float*)((byte*)pt1 + 4) < *(float*)((byte*)pt2 + 4));
	}

	/// <summary>
	/// Mirror of PairSortRule_x: y values within half of pt1's smaller size are compared by x, and
	/// otherwise by y, then x.
	/// </summary>
	internal static unsafe bool PairSortRule_y(std.asf* pt1, std.asf* pt2)
	{
		int* num = (int*)((byte*)pt1 + 12);
		int* num2 = (int*)((byte*)pt1 + 8);
		int* ptr;
		if (*num >= *num2)
		{
			ptr = num2;
		}
		else
		{
			ptr = num;
		}
		float num3 = *(float*)((byte*)pt1 + 4);
		float num4 = *(float*)((byte*)pt2 + 4);
		if ((double)(float)Math.Abs((double)(float)((double)num3 - (double)num4)) < (double)(float)(*ptr / 2))
		{
			return *(float*)pt1 < *(float*)pt2;
		}
		return num3 < num4 || (num3 == num4 && *(float*)pt1 < *(float*)pt2);
	}

	/// <summary>
	/// The expression equals the difference between the two vertical centres, y + h/2, using
	/// integer halves. If that difference is under half the larger height, the rectangles share a
	/// row and x decides. Otherwise the smaller top y goes first. For example, y = 10, h = 20
	/// against y = 14, h = 24 gives centres 20 and 26. The gap of 6 is less than 12, so x decides.
	/// </summary>
	internal static unsafe bool VectorSortRule_rect(cv.acp* rect1, cv.acp* rect2)
	{
		int* num = (int*)((byte*)rect2 + 12);
		cv.acp* ptr = (cv.acp*)((byte*)rect1 + 12);
		int* ptr2 = (int*)ptr;
		int* ptr3;
		if (*ptr2 < *num)
		{
			ptr3 = num;
		}
		else
		{
			ptr3 = ptr2;
		}
		int num2 = *ptr3;
		int num3 = *(int*)((byte*)rect2 + 4);
		int num4 = *(int*)((byte*)rect1 + 4);
		if (Math.Abs(*(int*)ptr / 2 - *(int*)((byte*)rect2 + 12) / 2 - num3 + num4) < num2 / 2)
		{
			return *(int*)rect1 < *(int*)rect2;
		}
		return num4 < num3;
	}

	/// <summary>
	/// When the two x values are within 2, the wider rectangle (offset 8) goes first. Otherwise the
	/// order is ascending x.
	/// </summary>
	internal static unsafe bool SortRule_rect_x(cv.acp* rect1, cv.acp* rect2)
	{
		int num = *(int*)rect1;
		int num2 = *(int*)rect2;
		if (Math.Abs(num - num2) <= 2)
		{
			return *(int*)((byte*)rect1 + 8) > *(int*)((byte*)rect2 + 8);
		}
		return num < num2;
	}

	/// <summary>
	/// True when the two iterators hold different addresses.
	/// </summary>
	internal static unsafe bool fss(std.asg* _This, std.asg* _Right)
	{
		return (*(int*)_This == *(int*)_Right) == false;
	}

	/// <summary>
	/// Advances the stored address by 4 bytes, which is one pointer-sized element.
	/// </summary>
	internal static unsafe std.ash* fst(std.ash* _This)
	{
		*(int*)_This = *(int*)_This + 4;
		return _This;
	}

	internal static unsafe byte** fsu(std.ash* _This)
	{
		return (byte**)(*(int*)_This);
	}

	/// <summary>
	/// Sets the end word equal to the begin word, so fsw returns true afterwards.
	/// </summary>
	internal static unsafe void fsv(std.asi* _This)
	{
		*(int*)((byte*)_This + 4) = *(int*)_This;
	}

	internal static unsafe bool fsw(std.asi* _This)
	{
		return *(int*)_This == *(int*)((byte*)_This + 4);
	}

	/// <summary>
	/// Writes the end address (word 1) into the iterator.
	/// </summary>
	internal static unsafe std.ash* fsx(std.asi* _This, std.ash* _Iter)
	{
		*(int*)_Iter = *(int*)((byte*)_This + 4);
		return _Iter;
	}

	/// <summary>
	/// Writes the begin address (word 0) into the iterator.
	/// </summary>
	internal static unsafe std.ash* fsy(std.asi* _This, std.ash* _Iter)
	{
		*(int*)_Iter = *(int*)_This;
		return _Iter;
	}

	internal static unsafe void fsz(std.asi* _This)
	{
		fvn(_This);
	}

	/// <summary>
	/// Zeroes the three words, giving equal begin and end addresses.
	/// </summary>
	internal static unsafe std.asi* ftb(std.asi* _This)
	{
		*(int*)_This = 0;
		*(int*)((byte*)_This + 4) = 0;
		*(int*)((byte*)_This + 8) = 0;
		return _This;
	}

	/// <summary>
	/// Sets the end word to the begin word, which empties the range.
	/// </summary>
	internal static unsafe void ftc(std.asj* _This)
	{
		*(int*)((byte*)_This + 4) = *(int*)_This;
	}
}
