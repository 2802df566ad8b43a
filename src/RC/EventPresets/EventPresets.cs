/*
 * EventArgs subclasses that each carry a single float, int or string value set in the constructor;
 * the properties have public setters, so any holder can change the value later.
 */
using System;

namespace RC.EventPresets
{
    public class EventFloat : EventArgs
    {
        public EventFloat(float dir)
        {
            this.dir = dir;
        }

        public float dir { get; set; }
    }

    public class EventInt : EventArgs
    {
        public EventInt(int num)
        {
            this.num = num;
        }

        public int num { get; set; }
    }

    public class EventString : EventArgs
    {
        public EventString(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }
}
