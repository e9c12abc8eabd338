/*
 * Adds HouseName to QualityPointExaminEntity; ConvertEntity fills it from the joined house row.
 */
namespace WyglClass.Quality
{
    /// <summary>
    /// QualityPointExaminEntity
    /// </summary>
    public partial class QualityPointExaminEntity
    {
        #region Extended Property

        public string HouseName { get; set; }
    
        #endregion
    }
}
