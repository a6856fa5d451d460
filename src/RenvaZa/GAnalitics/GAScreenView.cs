/*
 * Sends a screen view, under the name given at construction or one passed per call, through the
 * shared static Reporter, which must be assigned first.
 */
namespace RenvaZa.GAnalitics
{
    class GAScreenView
    {
        readonly string ScreenName;

        public static GAReporter Reporter { get; set; }

        public GAScreenView(string name)
        {
            this.ScreenName = name;
        }

        public void Send()
        {
            Reporter.SendScreenView(ScreenName);
        }

        public void Send(string name)
        {
            Reporter.SendScreenView(name);
        }
    }
}
