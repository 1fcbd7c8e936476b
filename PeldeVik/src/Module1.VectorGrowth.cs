/*
 * Low-level helpers that work on native dynamic arrays and small records through raw pointer
 * arithmetic. Each array header is three 32-bit words: begin at offset 0, used end at 4 and
 * capacity end at 8, so pointers are stored and compared as 32-bit ints. Element size is fixed per
 * array type (8, 16 or 20 bytes) and drives every size, index and byte-offset step. Append helpers
 * may call a growth routine when the used end reaches the capacity end, then copy into the slot at
 * the used end and advance that word. Release helpers pass the whole capacity block to cne and
 * zero the header.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Reads x from byte 0 and y from byte 4 of an 8-byte float pair, converts each with hyz, and
	/// stores them as two ints in result. y is converted before x, but each lands at its own
	/// offset.
	/// </summary>
	internal static unsafe cv.acs* gtj(cv.abp* source, cv.acs* result)
	{
		float y = *(float*)((byte*)source + 4);
		int roundedY = hyz(y);
		float x = *(float*)source;
		*(int*)result = hyz(x);
		*(int*)((byte*)result + 4) = roundedY;
		return result;
	}

	/// <summary>
	/// Stores the 32-bit pointer held at _Val1 in the first word of pair and the one held at _Val2
	/// in the second.
	/// </summary>
	internal static unsafe std.aut* gtl(std.aut* pair, cv.abp** _Val1, cv.abp** _Val2)
	{
		*(int*)pair = *(int*)_Val1;
		*(int*)((byte*)pair + 4) = *(int*)_Val2;
		return pair;
	}

	/// <summary>
	/// Copies 8-byte elements of [_First, _Last) backward so that the copy ends at _Dest, and
	/// returns the new start of the copied range. Going from the back lets the ranges overlap when
	/// the destination lies higher.
	/// </summary>
	internal static unsafe cv.abp* gto(cv.abp* _First, cv.abp* _Last, cv.abp* _Dest)
	{
		cv.abp* target = _Dest;
		cv.abp* source = _Last;
		if (_First != _Last)
		{
			// offset is fixed, while source and target both drop by 8 each pass, so target +
			// offset always equals source. For example, with _Last = 1000 and _Dest = 1200, offset
			// is -200, and target 1192 plus -200 gives 992, the current source. The second float
			// is therefore read from source + 4.
			int offset = (int)((byte*)_Last - (byte*)_Dest);
			do
			{
				source = (cv.abp*)((byte*)source - 8);
				target = (cv.abp*)((byte*)target - 8);
				*(float*)target = *(float*)source;
				*(float*)((byte*)target + 4) = *(float*)((byte*)target + offset + 4);
			}
			while (source != _First);
		}
		return target;
	}

	internal static unsafe std.auu* gtr(std.auu* pair, cv.aln** _Val1, cv.aln** _Val2)
	{
		*(int*)pair = *(int*)_Val1;
		*(int*)((byte*)pair + 4) = *(int*)_Val2;
		return pair;
	}

	/// <summary>
	/// Copies the float range with memmove and returns the byte just past the copied data. For
	/// example, 3 floats are 12 bytes, so the result is _Dest + 12 bytes.
	/// </summary>
	internal static unsafe float* gtv(float* _First, float* _Last, float* _Dest)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (float*)((byte*)_Dest + (int)byteCount);
	}

	/// <summary>
	/// Returns its argument unchanged.
	/// </summary>
	internal static unsafe cv.abp** gty(cv.abp** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Does the same backward 8-byte copy as gto, but reads the second float directly from _Last +
	/// 4. _Last and _Dest step down together, and the returned _Dest is the first destination
	/// element written. It returns _Dest unchanged when the range is empty.
	/// </summary>
	internal static unsafe cv.abp* gub(cv.abp* _First, cv.abp* _Last, cv.abp* _Dest, std._General_ptr_iterator_tag iteratorTag)
	{
		if (_First != _Last)
		{
			do
			{
				_Last = (cv.abp*)((byte*)_Last - 8);
				_Dest = (cv.abp*)((byte*)_Dest - 8);
				*(float*)_Dest = *(float*)_Last;
				*(float*)((byte*)_Dest + 4) = *(float*)((byte*)_Last + 4);
			}
			while (_Last != _First);
		}
		return _Dest;
	}

	internal static unsafe cv.aln** gue(cv.aln** _Arg)
	{
		return _Arg;
	}

	internal static int gui(float value)
	{
		return hzi(value);
	}

	/// <summary>
	/// Zeroes five consecutive floats, 20 bytes, of rect and returns it.
	/// </summary>
	internal static unsafe cv.RotatedRect* guj(cv.RotatedRect* rect)
	{
		*(float*)rect = 0f;
		*(float*)((byte*)rect + 4) = 0f;
		*(float*)((byte*)rect + 8) = 0f;
		*(float*)((byte*)rect + 12) = 0f;
		*(float*)((byte*)rect + 16) = 0f;
		return rect;
	}

	/// <summary>
	/// Keeps only the low three bits of the first word of mat, so the result is in 0..7. For
	/// example, a word of 13 yields 5.
	/// </summary>
	internal static unsafe int guk(cv.Mat* mat)
	{
		return *(int*)mat & 7;
	}

	internal static unsafe CvScalar* gul(CvScalar* scalar)
	{
		return scalar;
	}

	/// <summary>
	/// Passes size to gcy with double.MaxValue, then returns the same pointer.
	/// </summary>
	internal static unsafe cv.abr* gum(cv.abr* size)
	{
		gcy(size, double.MaxValue);
		return size;
	}

	/// <summary>
	/// Copies every member of other into self, field by field at fixed offsets. The nested values
	/// use their own copy routines: dzs for Json.Value at 0, 248 and 264, gno at 16, ifv for the
	/// three cv.Mat at 56, 112 and 168, and gvq for the array at 236. Plain floats, ints and two
	/// bytes are copied directly. Returns self so calls can chain.
	/// </summary>
	internal static unsafe K12FeatureDetecter_QT* guo(K12FeatureDetecter_QT* self, K12FeatureDetecter_QT* other)
	{
		byte* target = (byte*)self;
		byte* source = (byte*)other;
		dzs((Json.Value*)target, (Json.Value*)source);
		gno((std.asm*)(target + 16), (std.asm*)(source + 16));
		*(float*)(target + 28) = *(float*)(source + 28);
		*(int*)(target + 32) = *(int*)(source + 32);
		*(int*)(target + 36) = *(int*)(source + 36);
		*(int*)(target + 40) = *(int*)(source + 40);
		*(int*)(target + 44) = *(int*)(source + 44);
		*(int*)(target + 48) = *(int*)(source + 48);
		*(int*)(target + 52) = *(int*)(source + 52);
		ifv((cv.Mat*)(target + 56), (cv.Mat*)(source + 56));
		ifv((cv.Mat*)(target + 112), (cv.Mat*)(source + 112));
		ifv((cv.Mat*)(target + 168), (cv.Mat*)(source + 168));
		*(float*)(target + 224) = *(float*)(source + 224);
		*(float*)(target + 228) = *(float*)(source + 228);
		*(target + 232) = *(source + 232);
		*(target + 233) = *(source + 233);
		gvq((std.avl*)(target + 236), (std.avl*)(source + 236));
		dzs((Json.Value*)(target + 248), (Json.Value*)(source + 248));
		dzs((Json.Value*)(target + 264), (Json.Value*)(source + 264));
		return self;
	}

	/// <summary>
	/// Strict less-than on the first int of each 16-byte element, so equal keys compare false both
	/// ways, as a sort comparator needs. The result is marshalled as a one-byte bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool PairSortRule_X(std.avk* p1, std.avk* p2)
	{
		return *(int*)p1 < *(int*)p2;
	}

	/// <summary>
	/// Strict less-than on two ints, giving an ascending order. Equal values return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IntSortRule(int pt1, int pt2)
	{
		return pt1 < pt2;
	}

	/// <summary>
	/// Address of element _Pos, found as begin plus _Pos * 16. For example, _Pos 3 gives begin +
	/// 48. There is no bounds check.
	/// </summary>
	internal static unsafe std.avk* gvm(std.avl* self, uint _Pos)
	{
		return (std.avk*)((int)(_Pos * 16u) + *(int*)self);
	}

	/// <summary>
	/// Element count, computed as (used end - begin) / 16. For example, 64 used bytes gives 4.
	/// </summary>
	internal static unsafe uint gvn(std.avl* self)
	{
		return (uint)((*(int*)((byte*)self + 4) - *(int*)self) >> 4);
	}

	/// <summary>
	/// Writes the used-end word into result as an end iterator.
	/// </summary>
	internal static unsafe std.avc* gvo(std.avl* self, std.avc* result)
	{
		*(int*)result = *(int*)((byte*)self + 4);
		return result;
	}

	/// <summary>
	/// Writes the begin word into result as a begin iterator.
	/// </summary>
	internal static unsafe std.avc* gvp(std.avl* self, std.avc* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe void gvr(std.avl* self)
	{
		gxi(self);
	}

	/// <summary>
	/// Appends a copy of *_Val, a 16-byte element, at the used end. It calls gxj when the array is
	/// full.
	/// </summary>
	internal static unsafe void gvs(std.avl* self, std.avk* _Val)
	{
		int last = *(int*)((byte*)self + 4);
		// If _Val points into this array, the element must be re-found after growth, because gxj
		// may change the begin word.
		bool insideVector = _Val < (std.avk*)last && _Val >= (std.avk*)*(int*)self;
		if (insideVector)
		{
			// The index is computed before gxj and the source is rebuilt from the begin word
			// afterwards. For example, an offset of 48 bytes is index 3, which is re-read at the
			// new begin + 48.
			int index = (int)(((byte*)_Val - (byte*)*(int*)self) >> 4);
			if (last == *(int*)((byte*)self + 8))
			{
				gxj(self, 1u);
			}
			std.avk* source = (std.avk*)(index * 16 + *(int*)self);
			std.avk* slot = (std.avk*)*(int*)((byte*)self + 4);
			bool constructed = false;
			// If the copy does not finish, the finally block hands slot to delete. The used end
			// advances only after it does.
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)source;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)source + 4);
					cv.abt* size = (cv.abt*)((byte*)slot + 8);
					*(int*)size = *(int*)((byte*)source + 8);
					*(int*)((byte*)size + 4) = *(int*)((byte*)source + 12);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 16;
		}
		else
		{
			if (last == *(int*)((byte*)self + 8))
			{
				gxj(self, 1u);
			}
			std.avk* slot = (std.avk*)*(int*)((byte*)self + 4);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)_Val;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)_Val + 4);
					cv.abt* size = (cv.abt*)((byte*)slot + 8);
					*(int*)size = *(int*)((byte*)_Val + 8);
					*(int*)((byte*)size + 4) = *(int*)((byte*)_Val + 12);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 16;
		}
	}

	/// <summary>
	/// Empties the header by zeroing begin, used end and capacity end, so it owns no storage.
	/// </summary>
	internal static unsafe std.avl* gvt(std.avl* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Append for 20-byte elements. The structure matches gvs, with gyb as the growth call and the
	/// index found by dividing by 20, since 20 is not a power of two.
	/// </summary>
	internal static unsafe void gvu(std.avm* self, std.avn* _Val)
	{
		int last = *(int*)((byte*)self + 4);
		bool insideVector = _Val < (std.avn*)last && _Val >= (std.avn*)*(int*)self;
		if (insideVector)
		{
			int index = (int)(((byte*)_Val - (byte*)*(int*)self) / 20);
			if (last == *(int*)((byte*)self + 8))
			{
				gyb(self, 1u);
			}
			std.avn* slot = (std.avn*)*(int*)((byte*)self + 4);
			std.avn* source = (std.avn*)(index * 20 + *(int*)self);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					// For a source inside the array, the first 16 bytes are copied through ffy and
					// the trailing int at 16 is copied directly.
					ffy((cv.acp*)slot, (cv.acp*)source);
					*(int*)((byte*)slot + 16) = *(int*)((byte*)source + 16);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 20;
		}
		else
		{
			if (last == *(int*)((byte*)self + 8))
			{
				gyb(self, 1u);
			}
			std.avn* slot = (std.avn*)*(int*)((byte*)self + 4);
			bool constructed = false;
			try
			{
				// A source outside the array is copied as five raw ints.
				if (slot != null)
				{
					*(int*)slot = *(int*)_Val;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)_Val + 4);
					*(int*)((byte*)slot + 8) = *(int*)((byte*)_Val + 8);
					*(int*)((byte*)slot + 12) = *(int*)((byte*)_Val + 12);
					*(int*)((byte*)slot + 16) = *(int*)((byte*)_Val + 16);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 20;
		}
	}

	/// <summary>
	/// Address of 20-byte element _Pos, for example _Pos 2 at begin + 40. There is no bounds check.
	/// </summary>
	internal static unsafe std.avn* gvv(std.avm* self, uint _Pos)
	{
		return (std.avn*)((int)(_Pos * 20u) + *(int*)self);
	}

	/// <summary>
	/// Count of 20-byte elements. For example, 60 used bytes gives 3.
	/// </summary>
	internal static unsafe uint gvw(std.avm* self)
	{
		return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 20);
	}

	internal static unsafe void gvx(std.avm* self)
	{
		gya(self);
	}

	internal static unsafe std.avm* gvy(std.avm* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Copies all five words of a 20-byte element into self and returns self. ihy below does
	/// exactly the same.
	/// </summary>
	internal static unsafe std.avn* gvz(std.avn* self, std.avn* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)self + 12) = *(int*)((byte*)_Right + 12);
		*(int*)((byte*)self + 16) = *(int*)((byte*)_Right + 16);
		return self;
	}

	internal static unsafe std.avn* ihy(std.avn* self, std.avn* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
		*(int*)((byte*)self + 12) = *(int*)((byte*)_Right + 12);
		*(int*)((byte*)self + 16) = *(int*)((byte*)_Right + 16);
		return self;
	}

	/// <summary>
	/// Append for 16-byte cv.acp elements, using gyj for growth. An in-array source is copied with
	/// ffy from its re-derived address, and an outside source is copied as four ints.
	/// </summary>
	internal static unsafe void gwa(std.aem* self, cv.acp* _Val)
	{
		int last = *(int*)((byte*)self + 4);
		bool insideVector = _Val < (cv.acp*)last && _Val >= (cv.acp*)*(int*)self;
		if (insideVector)
		{
			int index = (int)(((byte*)_Val - (byte*)*(int*)self) >> 4);
			if (last == *(int*)((byte*)self + 8))
			{
				gyj(self, 1u);
			}
			cv.acp* slot = (cv.acp*)*(int*)((byte*)self + 4);
			cv.acp* source = (cv.acp*)(index * 16 + *(int*)self);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					ffy(slot, source);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 16;
		}
		else
		{
			if (last == *(int*)((byte*)self + 8))
			{
				gyj(self, 1u);
			}
			cv.acp* slot = (cv.acp*)*(int*)((byte*)self + 4);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)_Val;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)_Val + 4);
					*(int*)((byte*)slot + 8) = *(int*)((byte*)_Val + 8);
					*(int*)((byte*)slot + 12) = *(int*)((byte*)_Val + 12);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 16;
		}
	}

	/// <summary>
	/// Count of 16-byte elements in use.
	/// </summary>
	internal static unsafe uint gwd(std.aem* self)
	{
		return (uint)((*(int*)((byte*)self + 4) - *(int*)self) >> 4);
	}

	internal static unsafe std.avd* gwe(std.aem* self, std.avd* result)
	{
		*(int*)result = *(int*)((byte*)self + 4);
		return result;
	}

	internal static unsafe std.avd* gwf(std.aem* self, std.avd* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe void gwg(std.aem* self)
	{
		gyi(self);
	}

	internal static unsafe std.aem* gwh(std.aem* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Clears the array by setting the used end to begin. Storage and capacity are kept.
	/// </summary>
	internal static unsafe void gwi(std.aen* self)
	{
		*(int*)((byte*)self + 4) = *(int*)self;
	}

	/// <summary>
	/// Append for 8-byte cv.acs elements, using gym for growth and an index found by shifting right
	/// by 3. ihz below performs the same steps.
	/// </summary>
	internal static unsafe void gwj(std.aen* self, cv.acs* _Val)
	{
		int last = *(int*)((byte*)self + 4);
		bool insideVector = _Val < (cv.acs*)last && _Val >= (cv.acs*)*(int*)self;
		if (insideVector)
		{
			int index = (int)(((byte*)_Val - (byte*)*(int*)self) >> 3);
			if (last == *(int*)((byte*)self + 8))
			{
				gym(self, 1u);
			}
			cv.acs* slot = (cv.acs*)*(int*)((byte*)self + 4);
			cv.acs* source = (cv.acs*)(index * 8 + *(int*)self);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)source;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)source + 4);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 8;
		}
		else
		{
			if (last == *(int*)((byte*)self + 8))
			{
				gym(self, 1u);
			}
			cv.acs* slot = (cv.acs*)*(int*)((byte*)self + 4);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)_Val;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)_Val + 4);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 8;
		}
	}

	internal static unsafe void ihz(std.aen* self, cv.acs* _Val)
	{
		int last = *(int*)((byte*)self + 4);
		bool insideVector = _Val < (cv.acs*)last && _Val >= (cv.acs*)*(int*)self;
		if (insideVector)
		{
			int index = (int)(((byte*)_Val - (byte*)*(int*)self) >> 3);
			if (last == *(int*)((byte*)self + 8))
			{
				gym(self, 1u);
			}
			cv.acs* source = (cv.acs*)(index * 8 + *(int*)self);
			cv.acs* slot = (cv.acs*)*(int*)((byte*)self + 4);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)source;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)source + 4);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 8;
		}
		else
		{
			if (last == *(int*)((byte*)self + 8))
			{
				gym(self, 1u);
			}
			cv.acs* slot = (cv.acs*)*(int*)((byte*)self + 4);
			bool constructed = false;
			try
			{
				if (slot != null)
				{
					*(int*)slot = *(int*)_Val;
					*(int*)((byte*)slot + 4) = *(int*)((byte*)_Val + 4);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)slot, (void*)slot);
				}
			}
			*(int*)((byte*)self + 4) += 8;
		}
	}

	internal static unsafe std.ave* fcc(std.afb* self, std.ave* result)
	{
		*(int*)result = *(int*)((byte*)self + 4);
		return result;
	}

	internal static unsafe std.ave* fcd(std.afb* self, std.ave* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// Returns the address of the capacity-end word. gws and iib return the used-end word, and gwt
	/// and iic return the begin word.
	/// </summary>
	internal static unsafe std.avn** gwr(std.avo* self)
	{
		return (std.avn**)((byte*)self + 8);
	}

	internal static unsafe std.avn** gws(std.avo* self)
	{
		return (std.avn**)((byte*)self + 4);
	}

	internal static unsafe std.avn** iib(std.avo* self)
	{
		return (std.avn**)((byte*)self + 4);
	}

	internal static unsafe std.avn** gwt(std.avo* self)
	{
		return (std.avn**)self;
	}

	internal static unsafe std.avn** iic(std.avo* self)
	{
		return (std.avn**)self;
	}

	internal static unsafe std.avp* gwu(std.avo* self)
	{
		return (std.avp*)self;
	}

	internal static unsafe std.avo* gwv(std.avo* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Initializes an iterator with the element pointer as a 32-bit word. _Pvector is not stored.
	/// </summary>
	internal static unsafe std.avc* gww(std.avc* self, std.avk* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	/// <summary>
	/// Hands _Count elements of 16 bytes at _Ptr to cne.
	/// </summary>
	internal static unsafe void gwx(std.avr* self, std.avk* _Ptr, uint _Count)
	{
		cne((void*)_Ptr, _Count, 16u);
	}

	internal static unsafe std.avr* gwy(std.avr* self, std.avr* other, std._Nil nil)
	{
		return other;
	}

	/// <summary>
	/// Accessors for the same three-word layout: capacity end at 8, used end at 4, and begin at 0.
	/// </summary>
	internal static unsafe std.avk** gwz(std.avt* self)
	{
		return (std.avk**)((byte*)self + 8);
	}

	internal static unsafe std.avk** gxa(std.avt* self)
	{
		return (std.avk**)((byte*)self + 4);
	}

	internal static unsafe std.avk** iif(std.avt* self)
	{
		return (std.avk**)((byte*)self + 4);
	}

	internal static unsafe std.avk** gxb(std.avt* self)
	{
		return (std.avk**)self;
	}

	internal static unsafe std.avk** iig(std.avt* self)
	{
		return (std.avk**)self;
	}

	internal static unsafe std.avu* gxc(std.avt* self)
	{
		return (std.avu*)self;
	}

	internal static unsafe std.avr* gxd(std.avt* self)
	{
		return (std.avr*)self;
	}

	internal static unsafe std.avr* iii(std.avt* self)
	{
		return (std.avr*)self;
	}

	internal static unsafe void gxe(std.avt* self)
	{
	}

	internal static unsafe void gxf(std.avt* self, std.avr* _Al)
	{
	}

	internal static unsafe std.avt* gxg(std.avt* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static unsafe void gxh(std.avl* self, std.avk* first, std.avk* last)
	{
	}

	/// <summary>
	/// Releases the storage only when begin is non-zero. The count passed to cne comes from the
	/// capacity end, not the used end, so the whole block is covered. For example, begin 0x1000 and
	/// capacity end 0x1040 give 4 elements of 16 bytes. The header is then zeroed.
	/// </summary>
	internal static unsafe void gxi(std.avl* self)
	{
		uint first = (uint)*(int*)self;
		if (first != 0u)
		{
			cne((void*)first, (uint)((int)((uint)*(int*)((byte*)self + 8) - first) >> 4), 16u);
			*(int*)self = 0;
			*(int*)((byte*)self + 4) = 0;
			*(int*)((byte*)self + 8) = 0;
		}
	}

	/// <summary>
	/// True when _Ptr lies in [begin, used end). Capacity slots past the used end do not count.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool gxk(std.avl* self, std.avk* _Ptr)
	{
		return _Ptr < (std.avk*)*(int*)((byte*)self + 4) && _Ptr >= (std.avk*)*(int*)self;
	}

	internal static unsafe void gxl(std.avl* self, std.avk* _First, std.avk* _Last)
	{
	}

	/// <summary>
	/// Clears by moving the used end back to begin. Capacity is unchanged.
	/// </summary>
	internal static unsafe void gxn(std.avl* self)
	{
		*(int*)((byte*)self + 4) = *(int*)self;
	}

	/// <summary>
	/// True when the array is empty, meaning begin equals used end.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool gxo(std.avl* self)
	{
		return *(int*)self == *(int*)((byte*)self + 4);
	}

	internal static unsafe std.avf* gvo(std.avl* self, std.avf* result)
	{
		*(int*)result = *(int*)((byte*)self + 4);
		return result;
	}

	internal static unsafe std.avf* gvp(std.avl* self, std.avf* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// Capacity in 16-byte elements, measured from begin to the capacity end.
	/// </summary>
	internal static unsafe uint gxp(std.avl* self)
	{
		return (uint)((*(int*)((byte*)self + 8) - *(int*)self) >> 4);
	}

	/// <summary>
	/// Dereferences the iterator by reading its stored 32-bit pointer.
	/// </summary>
	internal static unsafe cv.acp* gxr(std.avd* self)
	{
		return (cv.acp*)*(int*)self;
	}

	internal static unsafe std.avd* gxs(std.avd* self, cv.acp* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal static unsafe cv.acp** gxt(std.agb* self)
	{
		return (cv.acp**)((byte*)self + 8);
	}

	internal static unsafe cv.acp** gxu(std.agb* self)
	{
		return (cv.acp**)((byte*)self + 4);
	}

	internal static unsafe cv.acp** iik(std.agb* self)
	{
		return (cv.acp**)((byte*)self + 4);
	}

	internal static unsafe cv.acp** gxv(std.agb* self)
	{
		return (cv.acp**)self;
	}

	internal static unsafe cv.acp** iil(std.agb* self)
	{
		return (cv.acp**)self;
	}

	internal static unsafe std.aip* gxw(std.agb* self)
	{
		return (std.aip*)self;
	}

	internal static unsafe std.agc* gxx(std.agb* self)
	{
		return (std.agc*)self;
	}

	internal static unsafe std.agb* gxy(std.agb* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static unsafe void gxz(std.avm* self, std.avn* first, std.avn* last)
	{
	}

	/// <summary>
	/// Releases 20-byte-element storage the same way as gxi. The count is (capacity end - begin) /
	/// 20.
	/// </summary>
	internal static unsafe void gya(std.avm* self)
	{
		uint first = (uint)*(int*)self;
		if (first != 0u)
		{
			cne((void*)first, (uint)((*(int*)((byte*)self + 8) - (int)first) / 20), 20u);
			*(int*)self = 0;
			*(int*)((byte*)self + 4) = 0;
			*(int*)((byte*)self + 8) = 0;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool gyc(std.avm* self, std.avn* _Ptr)
	{
		return _Ptr < (std.avn*)*(int*)((byte*)self + 4) && _Ptr >= (std.avn*)*(int*)self;
	}

	/// <summary>
	/// Reads the element pointer stored in the iterator.
	/// </summary>
	internal static unsafe cv.acs* gye(std.avv* self)
	{
		return (cv.acs*)*(int*)self;
	}

	internal static unsafe std.ato* gyf(std.ato* self, std.ato* other, std._Nil nil)
	{
		return other;
	}

	internal static unsafe std.ato* ihj(std.agf* self)
	{
		return (std.ato*)self;
	}

	internal static unsafe void gyg(std.agf* self, std.ato* _Al)
	{
	}

	internal static unsafe void gyh(std.aem* self, cv.acp* first, cv.acp* last)
	{
	}

	/// <summary>
	/// Same release as gxi, for the cv.acp array.
	/// </summary>
	internal static unsafe void gyi(std.aem* self)
	{
		uint first = (uint)*(int*)self;
		if (first != 0u)
		{
			cne((void*)first, (uint)((int)((uint)*(int*)((byte*)self + 8) - first) >> 4), 16u);
			*(int*)self = 0;
			*(int*)((byte*)self + 4) = 0;
			*(int*)((byte*)self + 8) = 0;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool gyk(std.aem* self, cv.acp* _Ptr)
	{
		return _Ptr < (cv.acp*)*(int*)((byte*)self + 4) && _Ptr >= (cv.acp*)*(int*)self;
	}

	internal static unsafe void gyl(std.aen* self, cv.acs* first, cv.acs* last)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool gyn(std.aen* self, cv.acs* _Ptr)
	{
		return _Ptr < (cv.acs*)*(int*)((byte*)self + 4) && _Ptr >= (cv.acs*)*(int*)self;
	}

	internal static unsafe std.avg* gyp(std.aen* self, std.avg* result)
	{
		*(int*)result = *(int*)((byte*)self + 4);
		return result;
	}

	/// <summary>
	/// Overload of gyp that writes the used end into the other iterator type. gyq below writes the
	/// begin word the same way.
	/// </summary>
	internal static unsafe std.avv* gyp(std.aen* self, std.avv* result)
	{
		*(int*)result = *(int*)((byte*)self + 4);
		return result;
	}

	internal static unsafe std.avg* gyq(std.aen* self, std.avg* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe std.avv* gyq(std.aen* self, std.avv* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// Capacity in 8-byte elements, computed as (capacity end - begin) / 8.
	/// </summary>
	internal static unsafe uint gyr(std.aen* self)
	{
		return (uint)((*(int*)((byte*)self + 8) - *(int*)self) >> 3);
	}

	/// <summary>
	/// Subtracts _Count from the word at offset 4 as a raw int, without scaling by any element
	/// size.
	/// </summary>
	internal static unsafe void gys(std.aez* self, uint _Count)
	{
		*(int*)((byte*)self + 4) -= (int)_Count;
	}

	internal static unsafe int* gyu(std.ave* self)
	{
		return (int*)*(int*)self;
	}

	internal static unsafe std.ave* gyv(std.ave* self, int* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal static unsafe void gyw(std.afb* self, int* first, int* last)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool gyy(std.afb* self, int* _Ptr)
	{
		return _Ptr < (int*)*(int*)((byte*)self + 4) && _Ptr >= (int*)*(int*)self;
	}

	internal static unsafe std.avp* gyz(std.avw* self)
	{
		return (std.avp*)self;
	}

	/// <summary>
	/// Hands _Count 20-byte elements at _Ptr to cne.
	/// </summary>
	internal static unsafe void gza(std.avp* self, std.avn* _Ptr, uint _Count)
	{
		cne((void*)_Ptr, _Count, 20u);
	}

	internal static unsafe std.avx* gzb(std.avo* self)
	{
		return (std.avx*)self;
	}

	internal static unsafe std.avx* iip(std.avo* self)
	{
		return (std.avx*)self;
	}

	internal static unsafe void gzc(std.avo* self)
	{
	}

	internal static unsafe std.avu* gzd(std.avy* self)
	{
		return (std.avu*)self;
	}

	internal static unsafe std.avr* gze(std.avy* self)
	{
		return (std.avr*)self;
	}

	internal static unsafe std.avr* iir(std.avy* self)
	{
		return (std.avr*)self;
	}

	internal static unsafe std.avf* gzf(std.avf* self, std.avk* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal static unsafe std.awa* gzg(std.awa* self, std.awa* _Al)
	{
		return self;
	}

	/// <summary>
	/// Requests _Count elements of 16 bytes from cnd, with true as the third argument.
	/// </summary>
	internal static unsafe std.avk* gzh(std.avr* self, uint _Count)
	{
		return (std.avk*)cnd(_Count, 16u, true);
	}

	internal static unsafe std.avk** iie(std.avt* self)
	{
		return (std.avk**)((byte*)self + 8);
	}

	internal static unsafe std.avu* iih(std.avt* self)
	{
		return (std.avu*)self;
	}

	/// <summary>
	/// Picks a new capacity for a growing 16-byte-element array: the current capacity plus half of
	/// it, or _Count if that is larger.
	/// </summary>
	internal static unsafe uint gzk(std.avl* self, uint _Count)
	{
		uint capacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) >> 4);
		uint growth = capacity >> 1;
		uint newCapacity;
		// This guard stops capacity + growth from exceeding the gzl limit. If it would,
		// newCapacity falls to 0 and the max below returns _Count.
		if (268435455u - growth < capacity)
		{
			newCapacity = 0u;
		}
		else
		{
			newCapacity = growth + capacity;
		}
		// For example, capacity 10 gives growth 5 and 15: a _Count of 12 returns 15, while a
		// _Count of 20 returns 20. Capacity 0 always yields _Count.
		return newCapacity >= _Count ? newCapacity : _Count;
	}

	/// <summary>
	/// Maximum element count for this array type, used as the ceiling in gzk.
	/// </summary>
	internal static unsafe uint gzl(std.avl* self)
	{
		return 268435455u;
	}

	/// <summary>
	/// Unused capacity in elements, computed as (capacity end - used end) / 16.
	/// </summary>
	internal static unsafe uint gzm(std.avl* self)
	{
		return (uint)((*(int*)((byte*)self + 8) - *(int*)((byte*)self + 4)) >> 4);
	}

	internal static unsafe void gzn(std.awa* self, std.avk* _Ptr, uint _Count)
	{
		cne((void*)_Ptr, _Count, 16u);
	}

	internal static unsafe std.aip* gzo(std.aio* self)
	{
		return (std.aip*)self;
	}

	internal static unsafe std.agc* gzp(std.aio* self)
	{
		return (std.agc*)self;
	}

	internal static unsafe cv.acp* gzq(std.awb* self)
	{
		return (cv.acp*)*(int*)self;
	}

	internal static unsafe std.awb* gzr(std.awb* self, cv.acp* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	/// <summary>
	/// Moves the iterator back _Off elements of 16 bytes. For example, _Off 2 subtracts 32 bytes,
	/// and a negative _Off moves it forward.
	/// </summary>
	internal static unsafe std.avd* gzs(std.avd* self, int _Off)
	{
		*(int*)self += _Off * -16;
		return self;
	}

	/// <summary>
	/// Hands _Count 16-byte cv.acp elements at _Ptr to cne.
	/// </summary>
	internal static unsafe void gzt(std.agc* self, cv.acp* _Ptr, uint _Count)
	{
		cne((void*)_Ptr, _Count, 16u);
	}

	internal static unsafe std.aip* iim(std.agb* self)
	{
		return (std.aip*)self;
	}
}
