/*
 * Pairs an enum value with a text; both are set once through the constructor because the setters
 * are private, and the list subclass adds a two-argument Add that wraps them into one pair.
 */
using System;
using System.Collections.Generic;

namespace WelviMex.Basic
{
    public class EnmTextPair
    {
        System.Enum enumValue;
        string text;
        public EnmTextPair(Enum e, string s)
        {
            E = e;
            Text = s;
        }

        public System.Enum E
        {
            get { return enumValue; }
            private set { enumValue = value; }
        }

        public string Text
        {
            get { return text; }
            private set { text = value; }
        }
    }

    public class EnmTextPairList : List<EnmTextPair>
    {
        public void Add(Enum e, string s)
        {
            this.Add(new EnmTextPair(e, s));
        }
		public EnmTextPairList() {
		}
    }
}
