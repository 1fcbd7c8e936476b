/*
 * A BaseEntity that carries one shape as an XmlValue string.
 */
namespace BELRERIO.ScoringPaper.Data
{
    public class ShapeData : BaseEntity
    {
        public string XmlValue
        {
            get;
            set;
        }
    }
}
