/*
 * Static helpers that work on raw memory through pointers and fixed byte offsets, and keep no
 * state of their own. They cover constant count limits, swaps, memmove-based range copies that
 * return the end of the destination, zeroing of two- and three-word objects, and guarded
 * construction of Json.PathArgument values. They also create and hand off nodes that carry a
 * key/value pair 16 bytes in, where the Json.Value sits 8 bytes after its CZString key, and
 * provide key/value predicates and control-character scans. The rest are the newline, indent and
 * text steps of Json.StyledWriter and Json.StyledStreamWriter. Callers must pass objects laid out
 * at exactly the offsets read here.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Native thiscall on an ios_base with one int argument; eqf passes 4 and returns the same
	/// ios_base for chaining.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int hvr(std.ios_base* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int hvr(std.ios_base* p0, int p1, int p2);

	/// <summary>
	/// Called by eqo on the stream object that lies 80 bytes into a std.yj, after esk has run on
	/// the same address.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void hvw(std.rs* p0);

	/// <summary>
	/// Hands _Count, 4 and true to cnd and casts the result; self is never read. The 4 matches the
	/// width of the PathArgument pointers that the copy helpers here move one int at a time.
	/// </summary>
	internal static unsafe Json.PathArgument** eir(std.xt* self, uint _Count)
	{
		return (Json.PathArgument**)cnd(_Count, 4u, true);
	}

	/// <summary>
	/// Constant limit; self is ignored, so every instance reports the same value.
	/// </summary>
	internal static unsafe uint eis(std.xr* self)
	{
		return 178956970u;
	}

	internal static unsafe std.wt* eit(std.wv* self, uint _Count)
	{
		return (std.wt*)cnd(_Count, 40u, true);
	}

	/// <summary>
	/// Constant limit, independent of self.
	/// </summary>
	internal static unsafe uint eiu(std.xs* self)
	{
		return 134217727u;
	}

	/// <summary>
	/// Constant limit for PathArgument pointer counts: 1073741823 * 4 = 4294967292, so a count at
	/// this limit times the 4 used in eir still fits a 32-bit unsigned value.
	/// </summary>
	internal static unsafe uint eiv(std.xt* self)
	{
		return 1073741823u;
	}

	/// <summary>
	/// Same call as eit, made through a std.xn; self is unused.
	/// </summary>
	internal static unsafe std.wt* eiw(std.xn* self, uint _Count)
	{
		return (std.wt*)cnd(_Count, 40u, true);
	}

	/// <summary>
	/// Plain three-step swap through a temporary; if both pointers are the same address, the value
	/// is left unchanged.
	/// </summary>
	internal static unsafe void eix(int* _Left, int* _Right)
	{
		int temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}

	/// <summary>
	/// Swaps the two pointer values, not the bytes they point at.
	/// </summary>
	internal static unsafe void eiy(sbyte** _Left, sbyte** _Right)
	{
		sbyte* temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}

	/// <summary>
	/// Builds a node from _Val with emu, then hands emv the hint, the pair stored 16 bytes into the
	/// new node, and the node itself; emv fills result, which is returned. The hint is copied to a
	/// local before emu runs.
	/// </summary>
	internal static unsafe std.wc* ejd(std.wi* self, std.wc* result, std.wb _Where, std.wj* _Val)
	{
		std.wb where;
		std.wt* node;
		where = _Where;
		node = emu((std.ww*)self, _Val);
		emv((std.wd*)self, result, where, (std.wj*)((int)node + 16), node);
		return result;
	}

	/// <summary>
	/// Swaps single bytes; the same three-step pattern as eix.
	/// </summary>
	internal static unsafe void ejg(sbyte* _Left, sbyte* _Right)
	{
		sbyte temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}

	internal static unsafe std.wj* ejh(std.wj* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Only forwards _Ptr to eap; the allocator is unused. The node memory itself goes to cne
	/// separately, as enw shows.
	/// </summary>
	internal static unsafe void eji(std.wv* allocator, std.wj* _Ptr)
	{
		eap(_Ptr);
	}

	internal static unsafe Json.PathArgument* ejj(Json.PathArgument* _Val)
	{
		return _Val;
	}

	internal static unsafe Json.PathArgument* ejk(Json.PathArgument* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copies value into _Ptr with ebn when _Ptr is non-null. constructed is set only after ebn
	/// returns, so if ebn throws, the finally block passes place and _Ptr (the same address) to
	/// delete. A null _Ptr skips ebn but still counts as constructed, so nothing is handed to
	/// delete.
	/// </summary>
	internal static unsafe void ejl(std.xb* allocator, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		Json.PathArgument* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ebn(_Ptr, value);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)place, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Same guarded construction as ejl, through the same allocator type.
	/// </summary>
	internal static unsafe void ejm(std.xb* allocator, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		Json.PathArgument* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ebn(_Ptr, value);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)place, (void*)_Ptr);
			}
		}
	}

	internal static unsafe Json.PathArgument* ejn(Json.PathArgument* _Val)
	{
		return _Val;
	}

	internal static unsafe Json.PathArgument* ejo(Json.PathArgument* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies value into _Ptr with iea when _Ptr is non-null. Unlike ejl there is no finally block,
	/// so an exception from iea simply propagates.
	/// </summary>
	internal static unsafe void ejp(std.xb* allocator, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		if (_Ptr != null)
		{
			iea(_Ptr, value);
		}
	}

	internal static unsafe Json.PathArgument** ejq(Json.PathArgument** _Val)
	{
		return _Val;
	}

	internal static unsafe Json.PathArgument** ejr(Json.PathArgument** _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe Json.PathArgument** ejs(Json.PathArgument** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the pointer value as one 32-bit word. value is read only when _Ptr is non-null, so a
	/// null destination writes nothing.
	/// </summary>
	internal static unsafe void ejt(std.xg* allocator, Json.PathArgument** _Ptr, Json.PathArgument** value)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)value;
		}
	}

	internal static unsafe std.df* ejv(std.df* _Val)
	{
		return _Val;
	}

	internal static unsafe std.df* ejw(std.df* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe std.wr* ejy(std.wr* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Zeroes three consecutive 4-byte words (12 bytes) and returns self for chaining; _Al is never
	/// read.
	/// </summary>
	internal static unsafe std.wq* ejz(std.wq* self, std.wr* _Al)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	internal static unsafe std.wk* eka(std.wk* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same three-word zeroing as ejz; the tag only selects this overload.
	/// </summary>
	internal static unsafe std.xi* ekb(std.xi* self, std._Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Returns self untouched; _Right is ignored.
	/// </summary>
	internal static unsafe std.wv* ekc(std.wv* self, std.xn* _Right)
	{
		return self;
	}

	/// <summary>
	/// Three-word zeroing, identical to ekb.
	/// </summary>
	internal static unsafe std.xo* eke(std.xo* self, std._Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Three-word zeroing, identical to ekb.
	/// </summary>
	internal static unsafe std.xp* ekf(std.xp* self, std._Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Forwards the range and destination to emc, passing self reinterpreted as a std.wr*.
	/// </summary>
	internal static unsafe std.df* ekg(std.wk* self, std.df* _First, std.df* _Last, std.df* _Ptr)
	{
		return emc(_First, _Last, _Ptr, (std.wr*)self);
	}

	internal static unsafe std.wt** ekh(std.wt** _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Empty body: *_Ptr and its memory are left as they are.
	/// </summary>
	internal static unsafe void eki(std.wv* allocator, std.wt** _Ptr)
	{
	}

	/// <summary>
	/// Zeroes only two words (8 bytes); _Val1 and args are ignored.
	/// </summary>
	internal static unsafe std.xk* ekj(std.xk* self, std._One_then_variadic_args_t tag, std.wx* _Val1, std._Zero_then_variadic_args_t* args)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Reinterprets a pair pointer as its key. This works because the CZString sits at offset 0 of
	/// the pair, with the Json.Value 8 bytes later, as epu reads it.
	/// </summary>
	internal static unsafe Json.Value.CZString* ekk(std.wj* _Val)
	{
		return (Json.Value.CZString*)_Val;
	}

	/// <summary>
	/// Forwards to emh with self reinterpreted as a std.xb*.
	/// </summary>
	internal static unsafe Json.PathArgument* ekl(std.wo* self, Json.PathArgument* _First, Json.PathArgument* _Last, Json.PathArgument* _Ptr)
	{
		return emh(_First, _Last, _Ptr, (std.xb*)self);
	}

	/// <summary>
	/// Copies [_First, _Last) to _Ptr as raw bytes and returns the address just past the copied
	/// block. Example: a span of 3 pointers is 12 bytes, so the result is _Ptr advanced by 3
	/// elements; an empty span returns _Ptr unchanged.
	/// </summary>
	internal static unsafe Json.PathArgument** ekn(std.wl* self, Json.PathArgument** _First, Json.PathArgument** _Last, Json.PathArgument** _Ptr)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Ptr, (void*)_First, byteCount);
		return (Json.PathArgument**)((byte*)_Ptr + byteCount);
	}

	/// <summary>
	/// Empty body; the range is left as it is.
	/// </summary>
	internal static unsafe void eko(Json.PathArgument** _First, Json.PathArgument** _Last, std.xg* _Al)
	{
	}

	/// <summary>
	/// Same single-word pointer store as ejt, for std.wt* slots.
	/// </summary>
	internal static unsafe void ekq(std.wv* allocator, std.wt** _Ptr, std.wt** value)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)value;
		}
	}

	/// <summary>
	/// Three-word zeroing, identical to ejz.
	/// </summary>
	internal static unsafe std.xj* ekr(std.xj* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	internal static unsafe std.wr* eks(std.wr* self)
	{
		return self;
	}

	/// <summary>
	/// Ordering on two keys, decided entirely by dzi; self is unused.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ekt(std.wd* self, Json.Value.CZString* _Left, Json.Value.CZString* _Right)
	{
		return dzi(_Left, _Right);
	}

	internal static unsafe std.wx* eku(std.wd* self, std.wx* value)
	{
		return value;
	}

	/// <summary>
	/// Copies the first word of self into result; a std.wb here is that single word.
	/// </summary>
	internal static unsafe std.wb* eck(std.wd* self, std.wb* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// Three-word zeroing, identical to ejz.
	/// </summary>
	internal static unsafe std.xa* ekv(std.xa* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	internal static unsafe std.xb* ekw(std.xb* self)
	{
		return self;
	}

	/// <summary>
	/// Three-word zeroing, identical to ejz.
	/// </summary>
	internal static unsafe std.xf* ekx(std.xf* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	internal static unsafe std.xg* eky(std.xg* self)
	{
		return self;
	}

	/// <summary>
	/// Reinterprets self, so the std.wx is taken to start at offset 0 of the std.ww.
	/// </summary>
	internal static unsafe std.wx* idd(std.ww* self)
	{
		return (std.wx*)self;
	}

	internal static unsafe std.xs* ekz(std.xs* self)
	{
		return self;
	}

	internal static unsafe std.xt* ela(std.xt* self)
	{
		return self;
	}

	internal static unsafe std.xr* elb(std.xr* self)
	{
		return self;
	}

	/// <summary>
	/// Same offset-0 reinterpretation as idd, for a std.xk.
	/// </summary>
	internal static unsafe std.wx* idr(std.xk* self)
	{
		return (std.wx*)self;
	}

	internal static unsafe int* elc(int* _Arg)
	{
		return _Arg;
	}

	internal static unsafe sbyte** eld(sbyte** _Arg)
	{
		return _Arg;
	}

	internal static unsafe Json.Value.ValueHolder* ele(Json.Value.ValueHolder* _Arg)
	{
		return _Arg;
	}

	internal static unsafe Json.Value.CZString* elh(Json.Value.CZString* _Arg)
	{
		return _Arg;
	}

	internal static unsafe Json.Value* eli(Json.Value* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.wj* elj(std.wj* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same node build as ejd, but passes _Where straight to emv without a local copy.
	/// </summary>
	internal static unsafe std.wc* elk(std.wd* self, std.wc* result, std.wb _Where, std.wj* value)
	{
		std.wt* node;
		node = emu((std.ww*)self, value);
		emv(self, result, _Where, (std.wj*)((int)node + 16), node);
		return result;
	}

	internal static unsafe sbyte* elm(sbyte* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Like eji, only forwards the element to eap.
	/// </summary>
	internal static unsafe void eln(std.xn* _Al, std.wj* _Ptr)
	{
		eap(_Ptr);
	}

	internal static unsafe Json.PathArgument* elo(Json.PathArgument* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same guarded ebn construction as ejl, through a std.xs allocator.
	/// </summary>
	internal static unsafe void elp(std.xs* _Al, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		Json.PathArgument* place;
		place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ebn(_Ptr, value);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)place, (void*)_Ptr);
			}
		}
	}

	internal static unsafe Json.PathArgument* elq(Json.PathArgument* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same guarded ebn construction as ejl.
	/// </summary>
	internal static unsafe void elr(std.xs* _Al, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		Json.PathArgument* place;
		place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ebn(_Ptr, value);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)place, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Same unguarded iea construction as ejp.
	/// </summary>
	internal static unsafe void els(std.xs* _Al, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		if (_Ptr != null)
		{
			iea(_Ptr, value);
		}
	}

	/// <summary>
	/// Same single-word pointer store as ejt.
	/// </summary>
	internal static unsafe void elt(std.xt* _Al, Json.PathArgument** _Ptr, Json.PathArgument** value)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)value;
		}
	}

	internal static unsafe std.wv* elu(std.wv* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Zeroes both words first, so ein sees a zeroed object, then stores ein's result in the first
	/// word. _Parg and _Al are unused.
	/// </summary>
	internal static unsafe std.ww* elv(std.ww* self, std.wx* _Parg, std.wv* _Al)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)self = (int)ein(self);
		return self;
	}

	internal static unsafe std.wr* ely(std.wr* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Three-word zeroing; _Val1 is ignored.
	/// </summary>
	internal static unsafe std.xi* elz(std.xi* self, std._One_then_variadic_args_t tag, std.wr* _Val1)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}

	internal static unsafe std.xn* ema(std.xn* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Empty body, like eki.
	/// </summary>
	internal static unsafe void emd(std.xn* _Al, std.wt** _Ptr)
	{
	}

	internal static unsafe std.wx* eme(std.wx* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std._Zero_then_variadic_args_t* emf(std._Zero_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Zeroes two words (8 bytes).
	/// </summary>
	internal static unsafe std.xl* emg(std.xl* self, std._Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Same byte-wise memmove copy as ekn; the allocator is unused.
	/// </summary>
	internal static unsafe Json.PathArgument** emj(Json.PathArgument** _First, Json.PathArgument** _Last, Json.PathArgument** _Dest, std.xg* _Al)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (Json.PathArgument**)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// Empty body; the range is not touched.
	/// </summary>
	internal static unsafe void emk(Json.PathArgument** first, Json.PathArgument** last, std.xg* allocator, std.ca tag)
	{
	}

	internal static unsafe std.wt** emm(std.wt** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same single-word pointer store as ejt.
	/// </summary>
	internal static unsafe void emn(std.xn* _Al, std.wt** _Ptr, std.wt** value)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)value;
		}
	}

	internal static unsafe std.wr* eks(std.wr* self, std.wr* _Right)
	{
		return self;
	}

	/// <summary>
	/// Zeroes two words (8 bytes).
	/// </summary>
	internal static unsafe std.wu* emo(std.wu* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}

	internal static unsafe std.wv* emp(std.wv* self)
	{
		return self;
	}

	internal static unsafe std.xn* eib(std.xn* self)
	{
		return self;
	}

	/// <summary>
	/// Returns self unchanged; other is ignored.
	/// </summary>
	[SpecialName]
	internal static unsafe std.xr* elb(std.xr* self, std.xr* other)
	{
		return self;
	}

	internal static void emt(std.ca tag)
	{
	}

	/// <summary>
	/// Forwards the element to eap, like eji.
	/// </summary>
	internal static unsafe void emw(std.xn* allocator, std.wj* _Ptr)
	{
		eap(_Ptr);
	}

	/// <summary>
	/// Same guarded ebn construction as ejl.
	/// </summary>
	internal static unsafe void emx(std.xs* allocator, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		Json.PathArgument* place;
		place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ebn(_Ptr, value);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)place, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Same guarded ebn construction as ejl.
	/// </summary>
	internal static unsafe void emy(std.xs* allocator, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		Json.PathArgument* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ebn(_Ptr, value);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)place, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Same unguarded iea construction as ejp.
	/// </summary>
	internal static unsafe void emz(std.xs* allocator, Json.PathArgument* _Ptr, Json.PathArgument* value)
	{
		if (_Ptr != null)
		{
			iea(_Ptr, value);
		}
	}

	/// <summary>
	/// Same single-word pointer store as ejt.
	/// </summary>
	internal static unsafe void ena(std.xt* allocator, Json.PathArgument** _Ptr, Json.PathArgument** value)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)value;
		}
	}

	/// <summary>
	/// Zeroes two words; none of the other arguments are read.
	/// </summary>
	internal static unsafe std.xk* enb(std.xk* self, std._One_then_variadic_args_t tag, std.wx* _Val1, std._One_then_variadic_args_t* args, std.wv* allocator)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}

	internal static unsafe std.wc* enf(std.wc* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.df* eng(std.df* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Stores _Src into *_Dest and returns _Dest, so calls can be chained.
	/// </summary>
	internal static unsafe std.df** eni(std.df** _Dest, std.df* _Src)
	{
		*_Dest = _Src;
		return _Dest;
	}

	internal static unsafe void enj(std.xn* allocator, std.wt** _Ptr)
	{
	}

	internal static unsafe Json.PathArgument* enk(Json.PathArgument* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Same store-and-return as eni, for PathArgument pointers.
	/// </summary>
	internal static unsafe Json.PathArgument** enm(Json.PathArgument** _Dest, Json.PathArgument* _Src)
	{
		*_Dest = _Src;
		return _Dest;
	}

	internal static unsafe Json.PathArgument** eno(Json.PathArgument** _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Same byte-wise memmove copy as ekn.
	/// </summary>
	internal static unsafe Json.PathArgument** enp(Json.PathArgument** _First, Json.PathArgument** _Last, Json.PathArgument** _Dest, std.xg* _Al)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (Json.PathArgument**)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// Same store-and-return as eni, one level of indirection higher.
	/// </summary>
	internal static unsafe Json.PathArgument*** enq(Json.PathArgument*** _Dest, Json.PathArgument** _Src)
	{
		*_Dest = _Src;
		return _Dest;
	}

	/// <summary>
	/// Same single-word pointer store as ejt.
	/// </summary>
	internal static unsafe void ens(std.xn* allocator, std.wt** _Ptr, std.wt** value)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)value;
		}
	}

	/// <summary>
	/// Always runs eap on self. Only bit 0 of flags decides whether 24 bytes at self then go to
	/// delete: flags 1 or 3 do, flags 0 or 2 do not. self is returned in every case.
	/// </summary>
	internal static unsafe void* ent(std.wj* self, uint flags)
	{
		eap(self);
		if ((flags & 1) != 0u)
		{
			delete((void*)self, 24u);
		}
		return (void*)self;
	}

	/// <summary>
	/// Hands the node to cne with 1 and 40 without touching the pair inside it; enw adds that step.
	/// </summary>
	internal static unsafe void enu(std.ww* self, std.wt* _Pnode)
	{
		cne((void*)_Pnode, 1u, 40u);
	}

	/// <summary>
	/// The pair 16 bytes into the node goes to eap first, then the node goes to cne with 1 and 40.
	/// This order hands the pair to eap while the node is still intact.
	/// </summary>
	internal static unsafe void enw(std.wd* self, std.wt* _Newnode)
	{
		eap((std.wj*)((int)_Newnode + 16));
		cne((void*)_Newnode, 1u, 40u);
	}

	internal static unsafe std.wb* enx(std.wb* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool eob(std.wb _First1, std.wb _Last1, std.wb _First2, std.wf* _Pred)
	{
		std.wg first2;
		std.wg last1;
		std.wb first1;
		last1 = *(std.wg*)&_Last1;
		first1 = _First1;
		first2 = *(std.wg*)&_First2;
		return epp(first1, last1, first2, _Pred);
	}

	internal static unsafe std._One_then_variadic_args_t* eof(std._One_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.xl* eog(std.xl* self, std._One_then_variadic_args_t tag, std.wv* _Val1)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// The copy tags are ignored; the node comes from emu exactly as in ejd.
	/// </summary>
	internal static unsafe std.wt* eoh(std.wd* self, std.wj* _Val, std.wd._Copy_tag copyTag, std.qm tag)
	{
		return emu((std.ww*)self, _Val);
	}

	internal static unsafe std._Any_tag* eok(std._Any_tag* self, std.ca* tag)
	{
		return self;
	}

	internal static unsafe std._Really_trivial_ptr_iterator_tag* eoo(std._Really_trivial_ptr_iterator_tag* self, Json.PathArgument*** first, Json.PathArgument*** last)
	{
		return self;
	}

	/// <summary>
	/// Same byte-wise memmove copy as ekn; both tags are unused.
	/// </summary>
	internal static unsafe Json.PathArgument** eop(Json.PathArgument** _First, Json.PathArgument** _Last, Json.PathArgument** _Dest, std.xg* allocator, std._Really_trivial_ptr_iterator_tag iteratorTag, std.ca tag)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (Json.PathArgument**)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// Converts a std.wb to a std.wg by copying its single word, the same bit reinterpretation eob
	/// uses.
	/// </summary>
	internal static unsafe std.wg* eor(std.wb* self, std.wg* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe std.wv* emp(std.wv* self, std.wv* _Right)
	{
		return self;
	}

	/// <summary>
	/// Constant limit: 107374182 * 40 = 4294967280, so a count at this limit times the 40 passed in
	/// eit, enu and enw still fits a 32-bit unsigned value; 107374183 would not.
	/// </summary>
	internal static unsafe uint eos(std.wd* self)
	{
		return 107374182u;
	}

	/// <summary>
	/// Same constant as eos; nil only selects the overload.
	/// </summary>
	internal static unsafe uint eot(std.wv* self, std._Nil nil)
	{
		return 107374182u;
	}

	internal static unsafe uint eou(std.xn* _Al)
	{
		return 107374182u;
	}

	internal static unsafe uint eov(std.xn* self)
	{
		return 107374182u;
	}

	internal static unsafe Json.PathArgument* eow(Json.PathArgument* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool eoz(std.wg _First1, std.wg _Last1, std.wb _First2, std.wf* _Pred, std.input_iterator_tag firstTag, std.input_iterator_tag secondTag)
	{
		std.wg first2;
		first2 = *(std.wg*)&_First2;
		return epp(_First1, _Last1, first2, _Pred);
	}

	/// <summary>
	/// Returns _Node as given; value is never read.
	/// </summary>
	internal static unsafe std.wt* epb(std.wd* self, std.wt* _Node, std.wj* value)
	{
		return _Node;
	}

	/// <summary>
	/// Same byte-wise memmove copy as ekn, with no allocator argument.
	/// </summary>
	internal static unsafe Json.PathArgument** epf(Json.PathArgument** _First, Json.PathArgument** _Last, Json.PathArgument** _Dest)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (Json.PathArgument**)((byte*)_Dest + byteCount);
	}

	internal static unsafe std.wv* eph(std.wv* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool epk(std.wg* self, std.wg* _Right)
	{
		return *(int*)self != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool epl(std.wg* self, std.wg* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	/// <summary>
	/// Reads the node pointer from the iterator and returns the address 16 bytes past it, where ejd
	/// and elk place the pair.
	/// </summary>
	internal static unsafe std.wj* epm(std.wg* self)
	{
		return (std.wj*)(*(int*)self + 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool epn(std.we* self, std.wj* _Left, std.wj* _Right)
	{
		return epu(_Left, _Right);
	}

	internal static unsafe std.wc* epr(std.wc* _Arg)
	{
		return _Arg;
	}

	internal static unsafe bool* eps(bool* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool epu(std.wj* _Left, std.wj* _Right)
	{
		int result;
		if (!dzi((Json.Value.CZString*)_Left, (Json.Value.CZString*)_Right)
			&& (dzi((Json.Value.CZString*)_Right, (Json.Value.CZString*)_Left) || !dzw((Json.Value*)((int)_Left + 8), (Json.Value*)((int)_Right + 8))))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool epx(std.wf* self, std.wj* _Left, std.wj* _Right)
	{
		return epy(_Left, _Right);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool epy(std.wj* _Left, std.wj* _Right)
	{
		int result;
		if (dzj((Json.Value.CZString*)_Left, (Json.Value.CZString*)_Right) && eaa((Json.Value*)((int)_Left + 8), (Json.Value*)((int)_Right + 8)))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// _N counts 2-byte chars, so the shift doubles it into bytes; for example, 5 chars become 10
	/// bytes.
	/// </summary>
	internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N)
	{
		return (char*)memmove(_S1, _S2, _N << 1);
	}

	/// <summary>
	/// A zero count returns _First1 without calling memmove; otherwise it behaves like wmemmove.
	/// </summary>
	internal static unsafe char* eqa(char* _First1, char* _First2, uint _Count)
	{
		char* result;
		if (_Count == 0)
		{
			result = _First1;
		}
		else
		{
			result = (char*)memmove(_First1, _First2, _Count << 1);
		}
		return result;
	}

	/// <summary>
	/// Copies one 16-bit unit from _Right to _Left.
	/// </summary>
	internal static unsafe void eqb(char* _Left, char* _Right)
	{
		*(ushort*)_Left = *(ushort*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool eqc(sbyte* _Left, sbyte* _Right)
	{
		return *_Left == *_Right;
	}

	/// <summary>
	/// Maps -1 to 0 and passes every other value through: -1 gives 0, 7 gives 7, and -2 stays -2.
	/// </summary>
	internal static unsafe int eqd(int* _Meta)
	{
		int meta;
		meta = *_Meta;
		int result;
		if (meta == -1)
		{
			result = 0;
		}
		else
		{
			result = meta;
		}
		return result;
	}

	/// <summary>
	/// Calls hvr with 2048 and 3584 on the ios_base and returns it so calls can be chained.
	/// </summary>
	internal static unsafe std.ios_base* eqe(std.ios_base* _Iosbase)
	{
		hvr(_Iosbase, 2048, 3584);
		return _Iosbase;
	}

	internal static unsafe std.ios_base* eqf(std.ios_base* _Iosbase)
	{
		hvr(_Iosbase, 4);
		return _Iosbase;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eqj(sbyte ch)
	{
		int result;
		if ((byte)(ch + 255) <= 30)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool eqk(sbyte* str)
	{
		sbyte current = *str;
		while (current != 0)
		{
			bool isControl = (byte)(current + 255) <= 30;
			str += 1;
			if (isControl)
			{
				return true;
			}
			current = *str;
		}
		return false;
	}

	internal static unsafe void eqo(std.yj* self)
	{
		std.yj* stream = (std.yj*)((int)self + 80);
		esk(stream);
		hvw((std.rs*)stream);
	}

	/// <summary>
	/// Sets the byte at offset 28 of the FastWriter to 1; nothing here reads it.
	/// </summary>
	internal static unsafe void eqt(Json.FastWriter* self)
	{
		*(sbyte*)((int)self + 28) = 1;
	}

	/// <summary>
	/// If the byte at +72 is set, value goes to icu with the object 4 bytes in. Otherwise value is
	/// handed to dqh with the document string at +16 and the arguments 0 and uint.MaxValue.
	/// </summary>
	internal static unsafe void erb(Json.StyledWriter* self, std.df* value)
	{
		if (*(byte*)((int)self + 72) != 0)
		{
			icu((std.wk*)((int)self + 4), value);
		}
		else
		{
			dqh((std.df*)((int)self + 16), value, 0u, uint.MaxValue);
		}
	}

	/// <summary>
	/// Starts a new indented line in the document string at +16, whose length word is at +32. The
	/// text is read through a pointer when the capacity word at +20 is 16 or more, else from the
	/// inline bytes. A trailing space suppresses the whole step, a missing trailing newline gets
	/// one added, and then the indent string at +40 is appended. Example: "abc" gets a newline plus
	/// the indent, "abc\n" gets only the indent, and "abc " gets nothing. An empty document gets
	/// just the indent.
	/// </summary>
	internal static unsafe void erc(Json.StyledWriter* self)
	{
		uint length = (uint)*(int*)((int)self + 32);
		if (length != 0)
		{
			std.df* document = (std.df*)((int)self + 16);
			sbyte* text;
			if (16u <= (uint)*(int*)((int)document + 20))
			{
				text = *(sbyte**)document;
			}
			else
			{
				text = (sbyte*)document;
			}
			sbyte last = *(sbyte*)((int)length + (int)text - 1);
			if (last == 32)
			{
				return;
			}
			if (last != 10)
			{
				dqh(document, 1u, (sbyte)10);
			}
		}
		dqh((std.df*)((int)self + 16), (std.df*)((int)self + 40), 0u, uint.MaxValue);
	}

	internal static unsafe void erd(Json.StyledWriter* self, std.df* value)
	{
		// erc must run first, so value lands on a freshly indented line, or directly after a
		// trailing space.
		erc(self);
		dqh((std.df*)((int)self + 16), value, 0u, uint.MaxValue);
	}

	internal static unsafe void erf(Json.StyledWriter* self)
	{
		// Calls dqd on the indent string at +40 with its length word (at +56) minus the word at
		// +68, and a zero char. Example: a length of 6 and a word of 3 pass 3.
		dqd((std.df*)((int)self + 40), (uint)(*(int*)((int)self + 56) - *(int*)((int)self + 68)), (sbyte)0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool eri(Json.StyledWriter* self, Json.Value* value)
	{
		// True as soon as ebi reports any of the three comment placements; later checks are
		// skipped once one is found.
		int result;
		if (!ebi(value, Json.CommentPlacement.commentBefore) && !ebi(value, Json.CommentPlacement.commentAfterOnSameLine) && !ebi(value, Json.CommentPlacement.commentAfter))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	internal static unsafe void erp(Json.StyledStreamWriter* self, std.df* value)
	{
		// If the byte at +68 is set, value goes to icu with self itself. Otherwise value is passed
		// to eux together with the word stored at +12.
		if (*(byte*)((int)self + 68) != 0)
		{
			icu((std.wk*)self, value);
		}
		else
		{
			eux(*(int*)((int)self + 12), value);
		}
	}

	internal static unsafe void erq(Json.StyledStreamWriter* self)
	{
		// eut receives the word at +12 and a newline; its result then receives the indent string
		// at +16 through eux.
		eux(eut(*(int*)((int)self + 12), (sbyte)10), (std.df*)((int)self + 16));
	}

	internal static unsafe void err(Json.StyledStreamWriter* self, std.df* value)
	{
		// Writes the newline and indent exactly as erq does, then writes value through the same
		// +12 word.
		eux(eut(*(int*)((int)self + 12), (sbyte)10), (std.df*)((int)self + 16));
		eux(*(int*)((int)self + 12), value);
	}

	internal static unsafe void ers(Json.StyledStreamWriter* self)
	{
		// Passes the indent string at +16 to dqh together with the string at +44, 0 and
		// uint.MaxValue, the same dqh form that StyledWriter uses.
		dqh((std.df*)((int)self + 16), (std.df*)((int)self + 44), 0u, uint.MaxValue);
	}

	internal static unsafe void ert(Json.StyledStreamWriter* self)
	{
		// Counterpart of erf: the indent length word at +32 minus the word at +60, passed to dqd
		// with a zero char.
		dqd((std.df*)((int)self + 16), (uint)(*(int*)((int)self + 32) - *(int*)((int)self + 60)), (sbyte)0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool erw(Json.StyledStreamWriter* self, Json.Value* value)
	{
		int result;
		if (!ebi(value, Json.CommentPlacement.commentBefore) && !ebi(value, Json.CommentPlacement.commentAfterOnSameLine) && !ebi(value, Json.CommentPlacement.commentAfter))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool erz(std.yy* self, std.yy* _Right)
	{
		return *(int*)self != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool esa(std.yy* self, std.yy* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	internal static unsafe std.yz* esb(std.yz* self)
	{
		*(int*)self = *(int*)self + 24;
		return self;
	}

	internal static unsafe std.df* esc(std.yz* self)
	{
		return *(std.df**)self;
	}
}
