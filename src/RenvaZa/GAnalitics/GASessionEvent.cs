/*
 * Describes an event that can also mark a session boundary. Every Send overload ends in
 * Send(label, type): Start and End go to the reporter's session calls, which add sc=start or
 * sc=end, and any other type sends a plain event. The other overloads replace the label or type
 * for one call without changing the stored values.
 */
using System;

namespace RenvaZa.GAnalitics
{
    class GASessionEvent
    {
        /// <summary>
        /// None is the constructor default and sends no sc parameter.
        /// </summary>
        public enum Type : int
        {
            None = 0,
            Start,
            End
        }

        readonly string Category;
        readonly string Action;
        readonly string Label;
        readonly Type EventType;

        public static GAReporter Reporter { get; set; }

        public GASessionEvent(string category, string action, Type type = Type.None, string label = null)
        {
            this.Category = category;
            this.Action = action;
            this.Label = label;
            this.EventType = type;
        }


        public void Send()
        {
            Send(Label, EventType);
        }

        public void Send(string label)
        {
            Send(label, EventType);
        }

        public void Send(Type type)
        {
            Send(Label, type);
        }

        public void Send(string label, Type type)
        {
            switch (type)
            {
                case Type.Start:
                    Reporter.StartSessionEvent(Category, Action, label);
                    break;

                case Type.End:
                    Reporter.EndSessionEvent(Category, Action, label);
                    break;

                default:
                    Reporter.SendEvent(Category, Action, label);
                    break;
            }
        }
    }
}
