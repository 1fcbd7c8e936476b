/*
 * Builds, reads and frees the native vectors, points, sizes, scalars and input-array headers that
 * the image-processing core passes around, working straight on raw memory at fixed byte offsets.
 * Each vector is three 32-bit pointer words at offsets 0, 4 and 8. The size helpers subtract those
 * words and divide by the element stride: 1 byte, 8 bytes for float pairs and int pairs, 12 bytes
 * for float triples and 16 bytes for cv.ase. Growth helpers add half the current span to the span,
 * capped by a per-type maximum, and never return less than the count asked for. Allocation goes
 * through cnd and release through cne, each given the same element stride, so a buffer must be
 * freed with the stride it was allocated with. Construct helpers copy one element into a slot that
 * may be null.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	internal unsafe static void fyz(std.ath* allocator, cv.ase* _Ptr, uint _Count)
	{
		// Passes the 16-byte stride of cv.ase to cne, which must match the stride used when the
		// block was obtained.
		Module1.cne((void*)_Ptr, _Count, 16U);
	}

	internal unsafe static cv.ase** fza(std.asx* vector)
	{
		// Returns the address of the pointer word at offset 8, not the pointer stored there, so
		// callers can overwrite it in place.
		return (cv.ase**)((byte*)vector + 8);
	}

	internal unsafe static cv.ase** fzb(std.asx* vector)
	{
		// Address of the pointer word at offset 4; offset 0 is the vector's own start, which is
		// why fzc can just cast.
		return (cv.ase**)((byte*)vector + 4);
	}

	internal unsafe static cv.ase** fzc(std.asx* vector)
	{
		return (cv.ase**)vector;
	}

	internal unsafe static std.ath* fzd(std.asx* vector)
	{
		// Reinterprets the vector's own address as its allocator; the address is unchanged.
		return (std.ath*)vector;
	}

	internal unsafe static void fze(std.asx* vector)
	{
	}

	internal unsafe static void fzf(std.ask* allocator, cv.ase* _First, cv.ase* _Last)
	{
	}

	internal unsafe static uint fzi(std.asc* vector, uint _Count)
	{
		// Span from the pointer at offset 0 to the one at offset 8, counted in 12-byte elements;
		// the int difference is divided before the cast to uint.
		uint size = (uint)((*(int*)((byte*)vector + 8) - *(int*)vector) / 12);
		// Growth step is half the span, so a span of 10 gives 5 and a proposed 15.
		uint half = size >> 1;
		uint grown;
		// 357913941 is uint.MaxValue divided by 12, rounded down. If adding half would pass that
		// cap, the growth is dropped to 0, so the requested count alone decides. Example: a span
		// of 300000000 has half 150000000, and 357913941 - 150000000 = 207913941 < 300000000, so
		// the result falls to 0.
		if (357913941U - half < size)
		{
			grown = 0U;
		}
		else
		{
			grown = half + size;
		}
		uint capacity = grown;
		// The result is never below _Count. A span of 10 with _Count 20 gives 20, not 15; with
		// _Count 12 it gives 15.
		if (capacity < _Count)
		{
			capacity = _Count;
		}
		return capacity;
	}

	internal unsafe static uint fzj(std.asc* vector)
	{
		// Fixed ceiling for 12-byte elements, the same cap fzi tests against.
		return 357913941U;
	}

	internal unsafe static uint fzk(std.asc* vector)
	{
		// Counts whole 12-byte elements between the words at offsets 4 and 8, the room left before
		// the offset-8 pointer.
		return (uint)((*(int*)((byte*)vector + 8) - *(int*)((byte*)vector + 4)) / 12);
	}

	internal unsafe static std.asz* fzl(std.atj* vector)
	{
		return (std.asz*)vector;
	}

	internal unsafe static void fzm(std.asz* allocator, cv.abp* _Ptr, uint _Count)
	{
		// Frees cv.abp storage with an 8-byte stride; gbl and gci allocate with the same stride.
		Module1.cne((void*)_Ptr, _Count, 8U);
	}

	internal unsafe static cv.abp** igm(std.asy* vector)
	{
		return (cv.abp**)((byte*)vector + 4);
	}

	internal unsafe static cv.abp** ign(std.asy* vector)
	{
		return (cv.abp**)vector;
	}

	internal unsafe static std.atk* fzn(std.asy* vector)
	{
		return (std.atk*)vector;
	}

	internal unsafe static void fzo(std.atl* allocator, std.aen* _Ptr, uint _Count)
	{
		// std.aen elements are 12 bytes wide here, matching the 12-byte steps fzy and gfa take
		// over them.
		Module1.cne((void*)_Ptr, _Count, 12U);
	}

	internal unsafe static std.aen** fzp(std.atb* vector)
	{
		return (std.aen**)((byte*)vector + 8);
	}

	internal unsafe static std.aen** igp(std.atb* vector)
	{
		return (std.aen**)((byte*)vector + 4);
	}

	internal unsafe static std.atn* fzq(std.atb* vector)
	{
		return (std.atn*)vector;
	}

	internal unsafe static std.atn* ihg(std.atb* vector)
	{
		return (std.atn*)vector;
	}

	internal unsafe static std.atl* fzr(std.atb* vector)
	{
		return (std.atl*)vector;
	}

	internal unsafe static void fzs(std.atb* vector)
	{
	}

	internal unsafe static void fzt(std.ato* allocator, cv.acs* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 8U);
	}

	internal unsafe static cv.acs** fzu(std.agf* vector)
	{
		return (cv.acs**)((byte*)vector + 8);
	}

	internal unsafe static cv.acs** igr(std.agf* vector)
	{
		return (cv.acs**)((byte*)vector + 4);
	}

	internal unsafe static cv.acs** igs(std.agf* vector)
	{
		return (cv.acs**)vector;
	}

	internal unsafe static std.ais* fzv(std.agf* vector)
	{
		return (std.ais*)vector;
	}

	internal unsafe static std.ato* fzw(std.agf* vector)
	{
		return (std.ato*)vector;
	}

	internal unsafe static void fzx(std.agf* vector)
	{
	}

	internal unsafe static void fzy(std.asl* allocator, std.aen* _First, std.aen* _Last)
	{
		// Walks the range one 12-byte element at a time, calling fxc on each. An empty range, with
		// _First equal to _Last, does nothing. The loop stops only on exact equality, so _Last
		// must be reachable from _First in 12-byte steps.
		std.aen* current = _First;
		if (current != _Last)
		{
			do
			{
				Module1.fxc(current);
				current = (std.aen*)((byte*)current + 12);
			}
			while (current != _Last);
		}
	}

	internal unsafe static void fzz(std.aen* allocator, cv.acs* _First, cv.acs* _Last)
	{
	}

	internal unsafe static std.ajq* gaa(std.aks* vector)
	{
		return (std.ajq*)vector;
	}

	internal unsafe static std.ajo* gab(std.aks* vector)
	{
		return (std.ajo*)vector;
	}

	internal unsafe static std.atq* gac(std.atq* iterator, byte* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)iterator = (int)_Parg;
		return iterator;
	}

	internal unsafe static void gad(std.ajo* allocator, byte* _Ptr, uint _Count)
	{
		// Byte buffers use stride 1, so _Count is a byte count.
		Module1.cne((void*)_Ptr, _Count, 1U);
	}

	internal unsafe static std.ajq* igw(std.ahr* vector)
	{
		return (std.ajq*)vector;
	}

	internal unsafe static void gae(std.ahr* vector)
	{
	}

	internal unsafe static uint gah(std.aez* vector, uint _Count)
	{
		// Same growth rule as fzi, but for 1-byte elements, so the span is a plain byte difference
		// and the cap is uint.MaxValue.
		uint size = (uint)(*(int*)((byte*)vector + 8) - *(int*)vector);
		uint half = size >> 1;
		uint grown;
		// Checks for wraparound before adding. A span of 4000000000 has half 2000000000, and
		// uint.MaxValue - 2000000000 = 2294967295 is below it, so the growth becomes 0 and _Count
		// is returned.
		if (uint.MaxValue - half < size)
		{
			grown = 0U;
		}
		else
		{
			grown = half + size;
		}
		uint capacity = grown;
		if (capacity < _Count)
		{
			capacity = _Count;
		}
		return capacity;
	}

	internal unsafe static void gai(std.aez* vector, byte* _First, byte* _Last)
	{
	}

	internal unsafe static uint gaj(std.aez* vector)
	{
		return uint.MaxValue;
	}

	internal unsafe static uint gak(std.aez* vector)
	{
		// Free bytes left: the word at offset 8 minus the word at offset 4.
		return (uint)(*(int*)((byte*)vector + 8) - *(int*)((byte*)vector + 4));
	}

	internal unsafe static uint gan(std.asm* vector, uint _Count)
	{
		// The shift by 3 divides the span by the 8-byte stride; because the subtraction binds
		// tighter than the shift, the whole difference is shifted.
		uint size = (uint)(*(int*)((byte*)vector + 8) - *(int*)vector >> 3);
		uint half = size >> 1;
		uint grown;
		// 536870911 is uint.MaxValue divided by 8, rounded down. Example: a span of 8 elements has
		// half 4 and gives 12 unless _Count is larger.
		if (536870911U - half < size)
		{
			grown = 0U;
		}
		else
		{
			grown = half + size;
		}
		uint capacity = grown;
		if (capacity < _Count)
		{
			capacity = _Count;
		}
		return capacity;
	}

	internal unsafe static uint gao(std.asm* vector)
	{
		return 536870911U;
	}

	internal unsafe static uint gap(std.asm* vector)
	{
		// Element count between the words at offsets 0 and 4, in 8-byte units; a span of 24 bytes
		// gives 3.
		return (uint)(*(int*)((byte*)vector + 4) - *(int*)vector >> 3);
	}

	internal unsafe static uint gaq(std.asm* vector)
	{
		// Remaining room between the words at offsets 4 and 8, in 8-byte units.
		return (uint)(*(int*)((byte*)vector + 8) - *(int*)((byte*)vector + 4) >> 3);
	}

	internal unsafe static std.aso* igy(std.atc* vector)
	{
		return (std.aso*)vector;
	}

	internal unsafe static uint gas(std.asp* allocator, std._Nil nil)
	{
		// Largest count of 4-byte slots: uint.MaxValue divided by 4, rounded down.
		return 1073741823U;
	}

	internal unsafe static byte** gat(std.asp* allocator, uint _Count)
	{
		// Requests _Count slots of 4 bytes each; the true flag is passed through to cnd unchanged.
		return (byte**)Module1.cnd(_Count, 4U, true);
	}

	internal unsafe static byte*** ify(std.asn* vector)
	{
		return (byte***)((byte*)vector + 8);
	}

	internal unsafe static std.asp* igc(std.asn* vector)
	{
		return (std.asp*)vector;
	}

	internal unsafe static uint gau(std.asi* vector)
	{
		// Shifting by 2 divides the span between the words at offsets 0 and 8 by the 4-byte
		// pointer width.
		return (uint)(*(int*)((byte*)vector + 8) - *(int*)vector >> 2);
	}

	internal unsafe static void gav(std.atr* allocator, byte** _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 4U);
	}

	internal unsafe static std.ate* gaw(std.atd* vector)
	{
		return (std.ate*)vector;
	}

	internal unsafe static std.ate* ihm(std.atd* vector)
	{
		return (std.ate*)vector;
	}

	internal unsafe static uint gax(std.ass* allocator, std._Nil nil)
	{
		return 536870911U;
	}

	internal unsafe static cv.alq* gay(std.ass* allocator, uint _Count)
	{
		// Allocates cv.alq as 8-byte elements, the same stride gba and gcb use.
		return (cv.alq*)Module1.cnd(_Count, 8U, true);
	}

	internal unsafe static cv.alq** igd(std.asr* vector)
	{
		return (cv.alq**)((byte*)vector + 8);
	}

	internal unsafe static std.ass* igg(std.asr* vector)
	{
		return (std.ass*)vector;
	}

	internal unsafe static uint gaz(std.asj* vector)
	{
		return (uint)(*(int*)((byte*)vector + 8) - *(int*)vector >> 3);
	}

	internal unsafe static void gba(std.ats* allocator, cv.alq* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 8U);
	}

	internal unsafe static std.atg* gbb(std.atf* vector)
	{
		return (std.atg*)vector;
	}

	internal unsafe static std.atg* ihn(std.atf* vector)
	{
		return (std.atg*)vector;
	}

	internal unsafe static uint gbc(std.asv* allocator, std._Nil nil)
	{
		return 357913941U;
	}

	internal unsafe static cv.aln* gbd(std.asv* allocator, uint _Count)
	{
		// cv.aln elements are 12 bytes, three floats as ffr writes them, and the cap in gbc
		// matches that stride.
		return (cv.aln*)Module1.cnd(_Count, 12U, true);
	}

	internal unsafe static cv.aln** igh(std.asu* vector)
	{
		return (cv.aln**)((byte*)vector + 8);
	}

	internal unsafe static std.asv* igk(std.asu* vector)
	{
		return (std.asv*)vector;
	}

	internal unsafe static std.ath* gbe(std.att* vector)
	{
		return (std.ath*)vector;
	}

	internal unsafe static std.atu* gbf(std.asx* vector)
	{
		return (std.atu*)vector;
	}

	internal unsafe static void gbg(std.atv* allocator, cv.ase* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 16U);
	}

	internal unsafe static uint gbh(std.asc* vector)
	{
		// Same 12-byte span as fzi reads, but returned as is with no growth applied.
		return (uint)((*(int*)((byte*)vector + 8) - *(int*)vector) / 12);
	}

	internal unsafe static void gbi(std.atw* allocator, cv.aln* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 12U);
	}

	internal unsafe static std.atk* gbj(std.atj* vector)
	{
		return (std.atk*)vector;
	}

	internal unsafe static uint gbk(std.asz* allocator, std._Nil nil)
	{
		return 536870911U;
	}

	internal unsafe static cv.abp* gbl(std.asz* allocator, uint _Count)
	{
		// Allocation for cv.abp with an 8-byte stride; pair it with fzm, gbx or another 8-byte
		// release.
		return (cv.abp*)Module1.cnd(_Count, 8U, true);
	}

	internal unsafe static cv.abp** igl(std.asy* vector)
	{
		return (cv.abp**)((byte*)vector + 8);
	}

	internal unsafe static std.atk* ihf(std.asy* vector)
	{
		return (std.atk*)vector;
	}

	internal unsafe static std.asz* igo(std.asy* vector)
	{
		return (std.asz*)vector;
	}

	internal unsafe static std.atn* gbm(std.atx* vector)
	{
		return (std.atn*)vector;
	}

	internal unsafe static std.atn* ihp(std.atx* vector)
	{
		return (std.atn*)vector;
	}

	internal unsafe static std.atl* gbn(std.atx* vector)
	{
		return (std.atl*)vector;
	}

	internal unsafe static std.ais* gbo(std.aki* vector)
	{
		return (std.ais*)vector;
	}

	internal unsafe static std.ato* gbp(std.aki* vector)
	{
		return (std.ato*)vector;
	}

	internal unsafe static std.ais* ihi(std.agf* vector)
	{
		return (std.ais*)vector;
	}

	internal unsafe static void gbq(std.aty* allocator, std.aen* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 12U);
	}

	internal unsafe static void gbr(std.atz* allocator, cv.acs* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 8U);
	}

	internal unsafe static std.ajq* ihk(std.aks* vector)
	{
		return (std.ajq*)vector;
	}

	internal unsafe static uint gbs(std.ajo* allocator, std._Nil nil)
	{
		return uint.MaxValue;
	}

	internal unsafe static byte* gbt(std.ajo* allocator, uint _Count)
	{
		// One-byte stride, so _Count is the number of bytes requested.
		return (byte*)Module1.cnd(_Count, 1U, true);
	}

	internal unsafe static byte** igt(std.ahr* vector)
	{
		return (byte**)((byte*)vector + 8);
	}

	internal unsafe static std.ajo* igx(std.ahr* vector)
	{
		return (std.ajo*)vector;
	}

	internal unsafe static uint gbu(std.aez* vector)
	{
		// Byte span between the words at offsets 0 and 8.
		return (uint)(*(int*)((byte*)vector + 8) - *(int*)vector);
	}

	internal unsafe static void gbv(std.akt* allocator, byte* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 1U);
	}

	internal unsafe static uint gbw(std.asm* vector)
	{
		// Same span in 8-byte units as gan reads before it grows it.
		return (uint)(*(int*)((byte*)vector + 8) - *(int*)vector >> 3);
	}

	internal unsafe static void gbx(std.aua* allocator, cv.abp* _Ptr, uint _Count)
	{
		Module1.cne((void*)_Ptr, _Count, 8U);
	}

	internal unsafe static std.asp* igz(std.atc* vector)
	{
		return (std.asp*)vector;
	}

	internal unsafe static uint gby(std.atr* _Al)
	{
		return 1073741823U;
	}

	internal unsafe static byte** gbz(std.atr* allocator, uint _Count)
	{
		// Same 4-byte slot allocation as gat, reached through a different allocator type.
		return (byte**)Module1.cnd(_Count, 4U, true);
	}

	internal unsafe static std.ass* iha(std.atd* vector)
	{
		return (std.ass*)vector;
	}

	internal unsafe static uint gca(std.ats* _Al)
	{
		return 536870911U;
	}

	internal unsafe static cv.alq* gcb(std.ats* allocator, uint _Count)
	{
		return (cv.alq*)Module1.cnd(_Count, 8U, true);
	}

	internal unsafe static std.asv* ihc(std.atf* vector)
	{
		return (std.asv*)vector;
	}

	internal unsafe static uint gcc(std.atw* _Al)
	{
		// Ceiling for 12-byte elements, as in fzj and gbc.
		return 357913941U;
	}

	internal unsafe static std.atu* gcd(std.att* vector)
	{
		return (std.atu*)vector;
	}

	internal unsafe static cv.aln* gce(std.atw* allocator, uint _Count)
	{
		return (cv.aln*)Module1.cnd(_Count, 12U, true);
	}

	internal unsafe static std.atk* iho(std.atj* vector)
	{
		return (std.atk*)vector;
	}

	internal unsafe static std.asz* ihe(std.atj* vector)
	{
		return (std.asz*)vector;
	}

	internal unsafe static uint gcf(std.aua* _Al)
	{
		return 536870911U;
	}

	internal unsafe static std.ais* ihq(std.aki* vector)
	{
		return (std.ais*)vector;
	}

	internal unsafe static std.ajo* ihl(std.aks* vector)
	{
		return (std.ajo*)vector;
	}

	internal unsafe static uint gcg(std.akt* _Al)
	{
		return uint.MaxValue;
	}

	internal unsafe static byte* gch(std.akt* allocator, uint _Count)
	{
		// Byte allocation through std.akt; release it with gbv, which uses the same stride.
		return (byte*)Module1.cnd(_Count, 1U, true);
	}

	internal unsafe static cv.abp* gci(std.aua* allocator, uint _Count)
	{
		return (cv.abp*)Module1.cnd(_Count, 8U, true);
	}

	internal unsafe static uint gcj(std.atr* allocator)
	{
		return 1073741823U;
	}

	internal unsafe static uint gck(std.ats* allocator)
	{
		return 536870911U;
	}

	internal unsafe static uint gcl(std.atw* allocator)
	{
		return 357913941U;
	}

	internal unsafe static uint gcm(std.akt* allocator)
	{
		return uint.MaxValue;
	}

	internal unsafe static uint gcn(std.aua* allocator)
	{
		return 536870911U;
	}

	internal unsafe static int* gco(int* _Left, int* _Right)
	{
		int* result;
		// Returns a pointer to the larger value; on a tie the >= keeps _Left. With 3 and 3 the
		// result is _Left; with 2 and 5 it is _Right.
		if (*_Left >= *_Right)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal unsafe static int* gcp(int* _Left, int* _Right)
	{
		int* result;
		// Returns a pointer to the smaller value, and on a tie it also returns _Left, because the
		// test is *_Right >= *_Left. With 4 and 4 the result is _Left.
		if (*_Right >= *_Left)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal unsafe static int* gcq(cv.asd* vec, int i)
	{
		// The i-th 4-byte int is at byte offset i * 4, so i = 2 gives offset 8. No bounds are
		// checked.
		return (int*)((byte*)vec + i * 4);
	}

	internal unsafe static int* gcr(cv.ase* vec, int i)
	{
		return (int*)((byte*)vec + i * 4);
	}

	internal unsafe static cv.alq* gcs(cv.alq* vec, float v0)
	{
		*(float*)vec = v0;
		*(float*)((byte*)vec + 4) = 0f;
		return vec;
	}

	internal unsafe static float* gct(cv.alq* vec, int i)
	{
		return (float*)((byte*)vec + i * 4);
	}

	internal unsafe static cv.aln* ffr(cv.aln* point, float v0, float v1, float v2)
	{
		*(float*)point = v0;
		*(float*)((byte*)point + 4) = v1;
		*(float*)((byte*)point + 8) = v2;
		return point;
	}

	internal unsafe static cv.aln* ffr(cv.aln* point)
	{
		*(float*)point = 0f;
		*(float*)((byte*)point + 4) = 0f;
		*(float*)((byte*)point + 8) = 0f;
		return point;
	}

	internal unsafe static float* gcu(cv.aln* vec, int i)
	{
		return (float*)((byte*)vec + i * 4);
	}

	internal unsafe static float* iht(cv.aln* vec, int i)
	{
		return (float*)((byte*)vec + i * 4);
	}

	internal unsafe static float* gcv(cv.als* vec, int i)
	{
		return (float*)((byte*)vec + i * 4);
	}

	internal unsafe static double* gcw(cv.alp* vec, int i)
	{
		// Doubles are 8 bytes, so element i is at offset i * 8; i = 3 gives offset 24.
		return (double*)((byte*)vec + i * 8);
	}

	internal unsafe static cv.acs* ffu(cv.acs* point, int _x, int _y)
	{
		*(int*)point = _x;
		*(int*)((byte*)point + 4) = _y;
		return point;
	}

	internal unsafe static cv.acs* ffu(cv.acs* point)
	{
		*(int*)point = 0;
		*(int*)((byte*)point + 4) = 0;
		return point;
	}

	internal unsafe static cv.abp* ffv(cv.abp* point, cv.alq* v)
	{
		*(float*)point = *(float*)v;
		*(float*)((byte*)point + 4) = *(float*)((byte*)v + 4);
		return point;
	}

	internal unsafe static cv.abp* ffv(cv.abp* point, float _x, float _y)
	{
		*(float*)point = _x;
		*(float*)((byte*)point + 4) = _y;
		return point;
	}

	internal unsafe static cv.abp* ffv(cv.abp* point)
	{
		*(float*)point = 0f;
		*(float*)((byte*)point + 4) = 0f;
		return point;
	}

	internal unsafe static cv.abp* gcx(cv.abp* point, cv.abp* pt)
	{
		*(float*)point = *(float*)pt;
		*(float*)((byte*)point + 4) = *(float*)((byte*)pt + 4);
		return point;
	}

	internal unsafe static cv.abt* ffw(cv.abt* size, int _width, int _height)
	{
		*(int*)size = _width;
		*(int*)((byte*)size + 4) = _height;
		return size;
	}

	internal unsafe static cv.abr* ewn(cv.abr* scalar, double v0)
	{
		*(double*)scalar = v0;
		*(double*)((byte*)scalar + 24) = 0.0;
		*(double*)((byte*)scalar + 16) = 0.0;
		*(double*)((byte*)scalar + 8) = 0.0;
		return scalar;
	}

	internal unsafe static cv.abr* ewn(cv.abr* scalar, double v0, double v1, double v2, double v3)
	{
		*(double*)scalar = v0;
		*(double*)((byte*)scalar + 8) = v1;
		*(double*)((byte*)scalar + 16) = v2;
		*(double*)((byte*)scalar + 24) = v3;
		return scalar;
	}

	internal unsafe static cv.abr* ewn(cv.abr* scalar)
	{
		*(double*)((byte*)scalar + 24) = 0.0;
		*(double*)((byte*)scalar + 16) = 0.0;
		*(double*)((byte*)scalar + 8) = 0.0;
		*(double*)scalar = 0.0;
		return scalar;
	}

	internal unsafe static cv.abr* gcy(cv.abr* scalar, double v0)
	{
		*(double*)scalar = v0;
		*(double*)((byte*)scalar + 8) = v0;
		*(double*)((byte*)scalar + 16) = v0;
		*(double*)((byte*)scalar + 24) = v0;
		return scalar;
	}

	internal static double gdd(int _Left)
	{
		// Math.Sqrt returns NaN when _Left is negative; 16 gives 4.0.
		return Math.Sqrt((double)_Left);
	}

	internal unsafe static cv._InputArray* gdh(cv._InputArray* inputArray, std.asm* vec)
	{
		*(int*)((byte*)inputArray + 8) = 0;
		*(int*)((byte*)inputArray + 8 + 4) = 0;
		*(int*)inputArray = -2130509811;
		*(int*)((byte*)inputArray + 4) = (int)vec;
		return inputArray;
	}

	internal unsafe static cv.abp* gdj(cv.acs* source, cv.abp* target)
	{
		*(float*)target = *(int*)source;
		*(float*)((byte*)target + 4) = *(int*)((byte*)source + 4);
		return target;
	}

	internal unsafe static cv._InputArray* gdk(cv._InputArray* inputArray, std.aen* vec)
	{
		*(int*)((byte*)inputArray + 8) = 0;
		*(int*)((byte*)inputArray + 8 + 4) = 0;
		*(int*)inputArray = -2130509812;
		*(int*)((byte*)inputArray + 4) = (int)vec;
		return inputArray;
	}

	internal unsafe static byte** gdl(byte** _Val)
	{
		return _Val;
	}

	internal unsafe static byte** gdm(byte** _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static byte** gdn(byte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void gdo(std.asp* allocator, byte** _Ptr, byte** _Arg)
	{
		// A null slot is skipped silently; otherwise one 4-byte word is copied from _Arg.
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)_Arg;
		}
	}

	internal unsafe static cv.alq* gdp(cv.alq* _Val)
	{
		return _Val;
	}

	internal unsafe static cv.alq* gdq(cv.alq* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void gdr(std.ass* allocator, cv.alq* _Ptr, cv.alq* _Arg)
	{
		cv.alq* ptr = _Ptr;
		// Stays false only if the copy faults, so the finally block calls delete only in that
		// case; a null slot or a finished copy sets it to true.
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				*(float*)_Ptr = *(float*)_Arg;
				*(float*)((byte*)_Ptr + 4) = *(float*)((byte*)_Arg + 4);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static void gds(std.ass* allocator, cv.alq* _Ptr, cv.alq* _Arg)
	{
		cv.alq* ptr = _Ptr;
		// Same null check and cleanup as gdr: delete runs only when the copy did not complete.
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				*(float*)_Ptr = *(float*)_Arg;
				*(float*)((byte*)_Ptr + 4) = *(float*)((byte*)_Arg + 4);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static cv.aln* gdt(cv.aln* _Val)
	{
		return _Val;
	}

	internal unsafe static cv.aln* gdu(cv.aln* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void gdv(std.asv* allocator, cv.aln* _Ptr, cv.aln* _Arg)
	{
		cv.aln* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				*(float*)_Ptr = *(float*)_Arg;
				*(float*)((byte*)_Ptr + 4) = *(float*)((byte*)_Arg + 4);
				*(float*)((byte*)_Ptr + 8) = *(float*)((byte*)_Arg + 8);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static void gdw(std.asv* allocator, cv.aln* _Ptr, cv.aln* _Arg)
	{
		cv.aln* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				*(float*)_Ptr = *(float*)_Arg;
				*(float*)((byte*)_Ptr + 4) = *(float*)((byte*)_Arg + 4);
				*(float*)((byte*)_Ptr + 8) = *(float*)((byte*)_Arg + 8);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static byte* gdx(byte* _Val)
	{
		return _Val;
	}

	internal unsafe static byte* gdy(byte* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void gdz(std.ajo* allocator, byte* _Ptr, byte* _Arg)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Arg;
		}
	}

	internal unsafe static void gea(std.ajo* allocator, byte* _Ptr, byte* _Arg)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Arg;
		}
	}

	internal unsafe static cv.abp* geb(cv.abp* _Val)
	{
		return _Val;
	}

	internal unsafe static cv.abp* gec(cv.abp* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void ged(std.asz* allocator, cv.abp* _Ptr, cv.abp* _Arg)
	{
		cv.abp* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				*(float*)_Ptr = *(float*)_Arg;
				*(float*)((byte*)_Ptr + 4) = *(float*)((byte*)_Arg + 4);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static void gee(std.asz* allocator, cv.abp* _Ptr, cv.abp* _Arg)
	{
		cv.abp* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				*(float*)_Ptr = *(float*)_Arg;
				*(float*)((byte*)_Ptr + 4) = *(float*)((byte*)_Arg + 4);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static cv.abp* gef(cv.abp* _Val)
	{
		return _Val;
	}

	internal unsafe static cv.abp* geg(cv.abp* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void geh(std.asz* allocator, cv.abp* _Ptr, cv.abp* _Arg)
	{
		cv.abp* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				*(float*)_Ptr = *(float*)_Arg;
				*(float*)((byte*)_Ptr + 4) = *(float*)((byte*)_Arg + 4);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.delete((void*)ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static std.atc* gej(std.atc* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static void gek(byte** _First, byte** _Last, std.asp* _Al)
	{
	}

	internal unsafe static std.atd* gel(std.atd* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static void gem(cv.alq* _First, cv.alq* _Last, std.ass* _Al)
	{
	}

	internal unsafe static std.atf* gen(std.atf* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.att* geo(std.att* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static void gep(cv.aln* _First, cv.aln* _Last, std.asv* _Al)
	{
	}

	internal unsafe static std.atj* geq(std.atj* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.atx* ger(std.atx* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.aki* ges(std.aki* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.aks* geu(std.aks* vector, std._Zero_then_variadic_args_t tag)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static void gev(cv.abp* _First, cv.abp* _Last, std.asz* _Al)
	{
	}

	internal unsafe static byte** gew(std.asi* vector, byte** _First, byte** _Last, byte** _Ptr)
	{
		// Byte length of the range. Three 4-byte pointers give 12.
		uint num = (uint)(int)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Ptr, (void*)_First, num);
		// Returns the end of the destination, _Ptr plus the bytes moved, so the next copy can
		// start there.
		return (byte**)((byte*)_Ptr + num);
	}

	internal unsafe static cv.alq* gex(std.asj* vector, cv.alq* _First, cv.alq* _Last, cv.alq* _Ptr)
	{
		// Hands the range to ghf, passing the vector's own address as its allocator.
		return Module1.ghf(_First, _Last, _Ptr, (std.ass*)vector);
	}

	internal unsafe static void gey(cv.ase* _First, cv.ase* _Last, std.ath* _Al)
	{
	}

	internal unsafe static cv.aln* gez(std.asc* vector, cv.aln* _First, cv.aln* _Last, cv.aln* _Ptr)
	{
		return Module1.ghh(_First, _Last, _Ptr, (std.asv*)vector);
	}

	internal unsafe static void gfa(std.aen* _First, std.aen* _Last, std.atl* _Al)
	{
		// Same 12-byte walk as fzy, calling fxc on each element; an empty range does nothing.
		std.aen* current = _First;
		if (current != _Last)
		{
			do
			{
				Module1.fxc(current);
				current = (std.aen*)((byte*)current + 12);
			}
			while (current != _Last);
		}
	}

	internal unsafe static void gfb(cv.acs* _First, cv.acs* _Last, std.ato* _Al)
	{
	}

	internal unsafe static byte* gfc(std.aez* vector, byte* _First, byte* _Last, byte* _Ptr)
	{
		uint num = (uint)(int)(_Last - _First);
		Module1.memmove((void*)_Ptr, (void*)_First, num);
		// Returns the end of the destination; 5 bytes moved give _Ptr + 5.
		return _Ptr + num;
	}

	internal unsafe static void gfd(byte* _First, byte* _Last, std.ajo* _Al)
	{
	}

	internal unsafe static cv.abp* gfe(std.asm* vector, cv.abp* _First, cv.abp* _Last, cv.abp* _Ptr)
	{
		// Hands the cv.abp range to ghm, passing the vector's own address as its allocator.
		return Module1.ghm(_First, _Last, _Ptr, (std.asz*)vector);
	}

	internal unsafe static std.aso* gff(std.aso* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.asp* gfg(std.asp* allocator)
	{
		return allocator;
	}

	internal unsafe static std.ate* gfh(std.ate* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.ass* gfi(std.ass* allocator)
	{
		return allocator;
	}

	internal unsafe static std.atg* gfj(std.atg* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.asv* gfk(std.asv* allocator)
	{
		return allocator;
	}

	internal unsafe static std.atu* gfl(std.atu* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.ath* gfm(std.ath* allocator)
	{
		return allocator;
	}

	internal unsafe static std.atk* gfn(std.atk* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.asz* gfo(std.asz* allocator)
	{
		return allocator;
	}

	internal unsafe static std.atn* gfp(std.atn* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.atl* gfq(std.atl* allocator)
	{
		return allocator;
	}

	internal unsafe static std.ais* gfr(std.ais* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.ato* gfs(std.ato* allocator)
	{
		return allocator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool gft(std.aen* vector)
	{
		// True when the words at offsets 0 and 4 hold the same value, which an all-zero header
		// satisfies. The result is marshalled as a single byte.
		return *(int*)vector == *(int*)((byte*)vector + 4);
	}

	internal unsafe static std.ajq* gfu(std.ajq* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal unsafe static std.ajo* gfv(std.ajo* allocator)
	{
		return allocator;
	}
}
