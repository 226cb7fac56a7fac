namespace BrataRen.MergeDragons
{
    /**
     * @class GGAppRateUtils

     * @brief Utility class reporting whether an in-app review dialog is supported

     * In-app review is not supported, so this always reports false.
     */
    public class GGAppRateUtils
    {
        /// <summary>
        /// Callers should fall back to another rating route, since this always reports false.
        /// </summary>
        public static bool SupportsInsideAppReview()
        {
            return false;
        }
    }
}
