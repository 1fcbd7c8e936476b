/*
 * The native types that Module1 and Detecter use, declared the way C++/CLI exposes them to managed
 * code: empty value types that only name a native type (std containers and iterators, JsonCpp,
 * OpenCV, cvflann, tesseract, CxImage, Win32 and the K12 detector classes). Fields are reached only
 * through byte offsets, so a size is given only where the code fixes it: tagRGBQUAD 4 (pointer
 * arithmetic), the K12 classes from the sizes Detecter deletes, and the element strides, delete
 * sizes and member offsets that Module1 uses. The enums carry the members the code names.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Gives managed code one distinct type for each native type it points at, so signatures, pointers
/// and casts stay typed even though no struct here declares a field. A struct without a
/// StructLayout Size gets the C# empty-struct size of 1 byte, so sizeof and pointer steps over it
/// carry no meaning. A struct with a Size makes sizeof, arrays and pointer arithmetic advance by
/// exactly that many bytes. The enums give names only to the members listed, and any other number
/// can still be cast into them. The types hold no state and call nothing; other code only refers to
/// them.
/// </summary>
internal struct _GUID { }
internal struct _iobuf { }
internal struct CvScalar { }
internal struct CxImage { }
internal struct CxImageTIF { }
/// <summary>
/// Declaring a type inside this one adds no instance field, so CxImageWMF stays an empty struct of
/// 1 byte. The nested type only gains the qualified name CxImageWMF.tagMETAFILEHEADER.
/// </summary>
internal struct CxImageWMF
{
    internal struct tagMETAFILEHEADER { }
}
internal struct CxMemFile { }
internal struct GUIDGenerater { }
internal struct HDC__ { }
internal struct K12CardTypeInfo { }
internal struct K12DetecterHelper { }
/// <summary>
/// Size = 264 makes sizeof(K12FeatureDetecter) 264, and every address or byte count derived from
/// this type uses that number. Changing it shifts all of those values together.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 264)] internal struct K12FeatureDetecter { }
/// <summary>
/// 288 bytes is 24 more than K12FeatureDetecter. Because the two sizes differ, neither type can
/// stand in for the other wherever sizeof or pointer steps are used.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 288)] internal struct K12FeatureDetecter_QT { }
/// <summary>
/// Fixed at 136 bytes, so any byte count derived from this type through sizeof is 136.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 136)] internal struct K12TemplateMaker { }
internal struct tagRECT { }
/// <summary>
/// With Size = 4, a tagRGBQUAD pointer steps 4 bytes per element: p + 3 lands 12 bytes past p.
/// Without the Size, the same step would be 3 bytes and every entry after the first would be read
/// at the wrong address.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct tagRGBQUAD { }

namespace std
{
    internal struct _Any_tag { }
    internal struct _Container_base0 { }
    internal struct _Container_proxy { }
    internal struct _General_ptr_iterator_tag { }
    internal struct _Iterator_base0 { }
    internal struct _Nil { }
    internal struct _One_then_variadic_args_t { }
    internal struct _Really_trivial_ptr_iterator_tag { }
    internal struct _Trivially_copyable_ptr_iterator_tag { }
    internal struct _Zero_then_variadic_args_t { }
    internal struct aag { }
    internal struct aak { }
    internal struct aan { }
    internal struct aay { }
    internal struct adx { }
    internal struct aem { }
    internal struct aen { }
    internal struct aez { }
    internal struct afb { }
    internal struct afe { }
    internal struct afu { }
    internal struct afy { }
    internal struct agb { }
    internal struct agc { }
    internal struct agf { }
    internal struct ahr { }
    internal struct ahs { }
    internal struct aic { }
    internal struct aie { }
    internal struct aif { }
    internal struct aik { }
    internal struct aio { }
    internal struct aip { }
    internal struct aiq { }
    internal struct ais { }
    internal struct ajo { }
    internal struct ajq { }
    internal struct ajr { }
    internal struct ajt { }
    internal struct akc { }
    internal struct aki { }
    internal struct akk { }
    internal struct akm { }
    internal struct akn { }
    internal struct akr { }
    internal struct aks { }
    internal struct akt { }
    internal struct ala { }
    internal struct alb { }
    internal struct asc { }
    internal struct asf { }
    internal struct asg { }
    internal struct ash { }
    internal struct asi { }
    internal struct asj { }
    internal struct ask { }
    internal struct asl { }
    internal struct asm { }
    internal struct asn { }
    internal struct aso { }
    internal struct asp { }
    internal struct asr { }
    internal struct ass { }
    internal struct asu { }
    internal struct asv { }
    internal struct asx { }
    internal struct asy { }
    internal struct asz { }
    internal struct atb { }
    internal struct atc { }
    internal struct atd { }
    internal struct ate { }
    internal struct atf { }
    internal struct atg { }
    internal struct ath { }
    internal struct atj { }
    internal struct atk { }
    internal struct atl { }
    internal struct atn { }
    internal struct ato { }
    internal struct atq { }
    internal struct atr { }
    internal struct ats { }
    internal struct att { }
    internal struct atu { }
    internal struct atv { }
    internal struct atw { }
    internal struct atx { }
    internal struct aty { }
    internal struct atz { }
    internal struct aua { }
    internal struct aut { }
    internal struct auu { }
    internal struct avc { }
    internal struct avd { }
    internal struct ave { }
    internal struct avf { }
    internal struct avg { }
    internal struct avk { }
    internal struct avl { }
    internal struct avm { }
    internal struct avn { }
    internal struct avo { }
    internal struct avp { }
    internal struct avr { }
    internal struct avt { }
    internal struct avu { }
    internal struct avv { }
    internal struct avw { }
    internal struct avx { }
    internal struct avy { }
    internal struct awa { }
    internal struct awb { }
    internal struct awd { }
    internal struct awf { }
    internal struct awg { }
    internal struct awh { }
    internal struct aws { }
    internal struct ca { }
    internal struct df { }
    internal struct dk { }
    internal struct dw
    {
        internal struct _Bxty { }
    }
    internal struct dx { }
    internal struct ea { }
    internal struct ec { }
    internal struct input_iterator_tag { }
    internal struct ios_base { }
    internal struct qm { }
    internal struct ro { }
    internal struct rp
    {
        internal struct _Sentry_base { }
        internal struct sentry { }
    }
    internal struct rs { }
    internal struct sd { }
    internal struct sp { }
    internal struct sq { }
    internal struct uw { }
    internal struct ux { }
    internal struct uy { }
    internal struct uz { }
    internal struct va { }
    internal struct vb { }
    internal struct vc { }
    internal struct vg { }
    internal struct vh { }
    internal struct vi { }
    internal struct vj { }
    internal struct vk { }
    internal struct vl { }
    internal struct vm { }
    internal struct vn { }
    internal struct vo { }
    internal struct vp { }
    internal struct vt { }
    internal struct vu { }
    internal struct vv { }
    internal struct vw { }
    /// <summary>
    /// Fixed at 4 bytes so that pointer arithmetic over wb moves 4 bytes per element instead of the
    /// 1 byte an empty struct would give.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct wb { }
    internal struct wc { }
    internal struct wd
    {
        internal struct _Copy_tag { }
    }
    internal struct we { }
    internal struct wf { }
    /// <summary>
    /// Same 4-byte size as wb, so a pointer to either type advances by the same stride.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct wg { }
    internal struct wi { }
    internal struct wj { }
    internal struct wk { }
    internal struct wl { }
    internal struct wo { }
    internal struct wq { }
    internal struct wr { }
    internal struct wt { }
    internal struct wu { }
    internal struct wv { }
    internal struct ww { }
    internal struct wx { }
    internal struct xa { }
    internal struct xb { }
    internal struct xf { }
    internal struct xg { }
    internal struct xi { }
    internal struct xj { }
    internal struct xk { }
    internal struct xl { }
    internal struct xn { }
    internal struct xo { }
    internal struct xp { }
    internal struct xr { }
    internal struct xs { }
    internal struct xt { }
    internal struct yj { }
    internal struct yy { }
    internal struct yz { }
}

namespace cv
{
    internal struct _InputArray { }
    internal struct _InputOutputArray { }
    internal struct _OutputArray { }
    /// <summary>
    /// At 8 bytes, element i of a run of abp starts at byte 8 × i; the fifth (index 4) starts at
    /// byte 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct abp { }
    internal struct abr { }
    internal struct abt { }
    /// <summary>
    /// A 16-byte stride: index 2 starts at byte 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct acp { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct acs { }
    /// <summary>
    /// 12 bytes is not a power of two, so element offsets here are 0, 12, 24, 36 and never
    /// multiples of 8 or 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct aln { }
    internal struct alp { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct alq { }
    internal struct als { }
    internal struct asd { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ase { }
    internal struct KeyPoint { }
    /// <summary>
    /// Mat values step 56 bytes each, so the third Mat (index 2) in a contiguous run begins at byte
    /// 112. Indexing with any other size would land mid-object.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)] internal struct Mat { }
    internal struct MatSize { }
    internal struct MatStep { }
    internal struct RotatedRect { }
}

namespace cv.detail
{
    /// <summary>
    /// A 144-byte stride: index 2 begins at byte 288.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)] internal struct CameraParams { }
    internal struct GraphEdge { }
}

namespace cvflann.anyimpl
{
    internal struct aod { }
    internal struct aof { }
    internal struct aos { }
    internal struct aot { }
    internal struct aou { }
    internal struct aov { }
    internal struct aow { }
    internal struct aox { }
    internal struct aoy { }
    internal struct aoz { }
}

namespace Json
{
    /// <summary>
    /// The members have the implicit values 0, 1 and 2 in declared order, so reordering them
    /// changes the numbers they carry.
    /// </summary>
    internal enum CommentPlacement { commentBefore, commentAfterOnSameLine, commentAfter }
    internal struct DefaultValueAllocator { }
    internal struct DummyValueAllocatorInitializer { }
    internal struct FastWriter { }
    internal struct Features { }
    internal struct PathArgument { }
    internal struct Reader
    {
        /// <summary>
        /// Nesting ErrorInfo in Reader does not enlarge Reader, which stays an empty 1-byte struct.
        /// ErrorInfo itself is 40 bytes, so index 3 of a run starts at byte 120.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 40)] internal struct ErrorInfo { }
        internal struct Token { }
        /// <summary>
        /// Declares no members, yet a cast of any integer gives a TokenType holding that number,
        /// and default(TokenType) is 0.
        /// </summary>
        internal enum TokenType { }
    }
    internal struct StaticString { }
    internal struct StyledStreamWriter { }
    internal struct StyledWriter { }
    /// <summary>
    /// The three nested types add nothing to this struct's 16 bytes. A run of Value steps 16 bytes
    /// per element, so index 5 starts at byte 80.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct Value
    {
        internal struct CZString { }
        internal struct CommentInfo { }
        internal struct ValueHolder { }
    }
    internal struct ValueConstIterator { }
    internal struct ValueIterator { }
    internal struct ValueIteratorBase { }
    /// <summary>
    /// intValue is set to 1 explicitly, so default(ValueType) is 0 and matches no named member.
    /// Comparisons against intValue see only the number 1.
    /// </summary>
    internal enum ValueType { intValue = 1 }
}

namespace tesseract
{
    /// <summary>
    /// Like TokenType, this enum has no named values. Any integer can be cast into it, and 0 is its
    /// default.
    /// </summary>
    internal enum OcrEngineMode { }
    internal struct TessBaseAPI { }
}
