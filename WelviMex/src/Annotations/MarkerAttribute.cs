/*
 * Attribute that can be applied several times to most kinds of code element, such as types,
 * members and parameters. It carries three on/off flags and a text label, each read and written
 * through a Get/Set method pair. Derived types do not inherit it.
 */
using System;

namespace Annotations
{
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
	[System.Runtime.InteropServices.ComVisible(true)]
	internal sealed class MarkerAttribute : Attribute
	{
		/// <summary>
		/// A new marker starts active, visible and primary, with an empty label, until its setters
		/// change it.
		/// </summary>
		public MarkerAttribute()
		{
			this.active = true;
			this.visible = true;
			this.primary = true;
			this.label = "";
		}

		public bool GetActive()
		{
			return this.active;
		}

		public void SetActive(bool a)
		{
			this.active = a;
		}

		public bool GetVisible()
		{
			return this.visible;
		}

		public void SetVisible(bool a)
		{
			this.visible = a;
		}

		public string GetLabel()
		{
			return this.label;
		}

		public void SetLabel(string a)
		{
			this.label = a;
		}

		public bool GetPrimary()
		{
			return this.primary;
		}

		public void SetPrimary(bool a)
		{
			this.primary = a;
		}

		private bool active;

		private bool visible;

		private bool primary;

		private string label;
	}
}
