/*
 * Holds an exception description and a fatal flag and forwards them to the shared static
 * Reporter's SendException. Send overloads substitute either value, or both, for a single call.
 * Reporter must be assigned before Send, which GAManager initialization does.
 */
namespace RenvaZa.GAnalitics
{
    class GAException
    {
        //текст исключения и флаг его фатальности обязательные параметры. Все остальные параметры необязательны
        readonly string Description;
        readonly bool IsFatal;

        public static GAReporter Reporter { get; set; }

        /// <summary>
        /// fatal defaults to true, so exf=1 is sent unless false is passed.
        /// </summary>
        public GAException(string desc, bool fatal = true)
        {
            this.Description = desc;
            this.IsFatal = fatal;
        }

        public void Send()
        {
            Reporter.SendException(Description, IsFatal); 
        }

        public void Send(string desc)
        {
            Reporter.SendException(desc, IsFatal);
        }

        public void Send(bool isFatal)
        {
            Reporter.SendException(Description, isFatal);
        }

        public void Send(string desc, bool isFatal)
        {
            Reporter.SendException(desc, isFatal);
        }
    }
}
