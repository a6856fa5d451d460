/*
 * Wraps one analytics event whose category and action are fixed at construction, with an optional
 * label, a numeric value and extra query parameters. Each Send hands the event to the shared
 * static Reporter. Overloads let a caller replace the label, value or extra parameters for one
 * call without changing the object, so one instance can be sent many times. Reporter must be
 * assigned before any Send, since every overload dereferences it; GAManager initialization does
 * this.
 */
using System;
using System.Collections.Generic;

namespace RenvaZa.GAnalitics
{
    class GAEvent
    {
        //категория и действия всегда обязательные параметры. Все остальные параметры необязательны
        readonly string Category;
        readonly string Action;
        readonly string Label;
        readonly uint? Value;
        readonly IDictionary<string, string> CustomValues;


        /// <summary>
        /// Shared by every instance and assigned in GAManager.InitAllReports.
        /// </summary>
        public static GAReporter Reporter { get; set; }

        public GAEvent(string category, string action, string label = null,
            uint? value = null, IDictionary<string, string> customValues = null)
        {
            this.Category = category;
            this.Action = action;
            this.Label = label;
            this.Value = value;
            this.CustomValues = customValues;
        }

        /// <summary>
        /// Picks the reporter overload that matches the stored fields. A null Value sends no ev,
        /// and null CustomValues adds nothing beyond ec, ea and el.
        /// </summary>
        public void Send()
        {
            if (CustomValues == null)
            {
                if (Value != null)
                    Reporter.SendEvent(Category, Action, Label, Value.Value);
                else
                    Reporter.SendEvent(Category, Action, Label);
            }
            else
            {
                if (Value != null)
                    Reporter.SendEvent(Category, Action, Label, Value.Value, CustomValues);
                else
                    Reporter.SendEvent(Category, Action, Label, CustomValues);
            }
        }

        /// <summary>
        /// Uses the given label instead of the stored one. A null or empty label makes the reporter
        /// leave out el.
        /// </summary>
        public void Send(string label)
        {
            if (CustomValues == null)
            {
                if (Value != null)
                    Reporter.SendEvent(Category, Action, label, Value.Value);
                else
                    Reporter.SendEvent(Category, Action, label);
            }
            else
            {
                if (Value != null)
                    Reporter.SendEvent(Category, Action, label, Value.Value, CustomValues);
                else
                    Reporter.SendEvent(Category, Action, label, CustomValues);
            }
        }

        /// <summary>
        /// The given value replaces the stored Value, so ev is always sent, even when it is 0.
        /// </summary>
        public void Send(string label, uint value)
        {
            if (CustomValues == null)
                Reporter.SendEvent(Category, Action, label, value);
            else
                Reporter.SendEvent(Category, Action, label, value, CustomValues);
        }

        /// <summary>
        /// Builds a fresh dictionary so neither source is changed. Stored CustomValues go in first
        /// and the argument second, so on a shared key the argument wins: stored {cd1:a} plus
        /// {cd1:b, cd2:c} sends {cd1:b, cd2:c}. The reporter always gets a dictionary here,
        /// possibly an empty one.
        /// </summary>
        public void Send(string label, uint value, IDictionary<string, string> customValues)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (CustomValues != null)
                dict.Merge(CustomValues);
            if (customValues != null)
                dict.Merge(customValues);

            Reporter.SendEvent(Category, Action, label, value, dict);
        }

        /// <summary>
        /// Uses the same merge as above, but ev is sent only when the stored Value is set.
        /// </summary>
        public void Send(string label, IDictionary<string, string> customValues)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (CustomValues != null)
                dict.Merge(CustomValues);
            if (customValues != null)
                dict.Merge(customValues);

            if (Value != null)
                Reporter.SendEvent(Category, Action, label, Value.Value, dict);
            else
                Reporter.SendEvent(Category, Action, label, dict);
        }

        /// <summary>
        /// Keeps the stored Label and replaces only the value.
        /// </summary>
        public void Send(uint value)
        {
            if (CustomValues == null)
                Reporter.SendEvent(Category, Action, Label, value);
            else
                Reporter.SendEvent(Category, Action, Label, value, CustomValues);
        }

        public void Send(uint value, IDictionary<string, string> customValues)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (CustomValues != null)
                dict.Merge(CustomValues);
            if (customValues != null)
                dict.Merge(customValues);

            Reporter.SendEvent(Category, Action, Label, value, dict);
        }
    }
}
