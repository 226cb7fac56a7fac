namespace BrataRen.MergeDragons
{
    /**
     * @interface IMDStats

     * @brief Interface for stat classes that store event-based metrics about a game instance

     * This interface describes how to implement a class that provides the ability
     * to capture stats between events and return them to such a container.
     */
    public interface IMDStats
    {
        /**
         * @fn Reset

         * @brief Clears the captured stats
         */
        void Reset();
    }
}
