/*
 * Holds a nested enum of four event codes numbered 1001 through 1004.
 */
namespace HeadSetupProUI.Constants
{
    class AgentException
    {
        public enum EventMap{
            ExceptionOne = 1001,
            ExceptionTwo = 1002,
            ExceptionThree = 1003,
            ExceptionFour = 1004
        }
    }
}
