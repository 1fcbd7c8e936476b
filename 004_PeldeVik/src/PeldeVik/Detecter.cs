/*
 * Holds up to three native objects and frees them through Dispose, which releases them only when
 * disposing is true and then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace PeldeVik
{
    public class Detecter : System.IDisposable
    {
        private unsafe K12FeatureDetecter* m_pImp;
        private unsafe K12FeatureDetecter_QT* m_pImp_qt;
        private unsafe K12TemplateMaker* m_pImp_maker;

        /// <summary>
        /// Each pointer is handled the same way: checked for null, passed to its Module1 call,
        /// deleted with a fixed byte size, then set to null, so a repeated call skips objects
        /// already freed.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            K12FeatureDetecter* featureDetecter = m_pImp;
            if (featureDetecter != null)
            {
                Module1.gmi(featureDetecter);
                Module1.delete((void*)featureDetecter, 264u);
                m_pImp = null;
            }

            K12FeatureDetecter_QT* featureDetecterQt = m_pImp_qt;
            if (featureDetecterQt != null)
            {
                Module1.gup(featureDetecterQt);
                Module1.delete((void*)featureDetecterQt, 288u);
                m_pImp_qt = null;
            }

            K12TemplateMaker* templateMaker = m_pImp_maker;
            if (templateMaker != null)
            {
                Module1.hmv(templateMaker);
                Module1.delete((void*)templateMaker, 136u);
                m_pImp_maker = null;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false, nothing is released here.
            if (disposing)
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the native objects are already freed.
            GC.SuppressFinalize(this);
        }
    }
}
