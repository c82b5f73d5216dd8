/*
 * Declares what a control exposes: a Logger and two initialization calls.
 */
namespace PelroDex
{
    internal interface IBaseControl
    {
        Logger Logger { get; set; }

        // initialize settings call sequence
        void SetInitialValues();
        void SendInitialValues(string selectTab);
    }
}
