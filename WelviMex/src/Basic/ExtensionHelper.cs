/*
 * Compares a new value with a backing field, using the given comparer or the type's default; only
 * when they differ does it store the value and raise PropertyChanged with the caller's member
 * name, returning whether anything changed.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Runtime.CompilerServices;



namespace WelviMex.Basic
{
    public static class ExtensionHelper
	{	

		public static bool ChangeProperty<T>(this PropertyChangedEventHandler propertyChanged, ref T field, T value, 
              object sender, 
             System.Collections.Generic.IEqualityComparer<T> comparer = null, 
            [CallerMemberName] string propertyName = null)
        {
			if (comparer == null) comparer = EqualityComparer<T>.Default;

			// Equal values return early, so no event is raised and the field is left untouched.
			if (comparer.Equals(field, value))
				return false;

			field = value;

			if (propertyChanged != null)
				propertyChanged(sender, new PropertyChangedEventArgs(propertyName));

			return true;
		}
    }
}
