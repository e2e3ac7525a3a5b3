/*
 * Attribute holding one unsigned revision number, fixed by its constructor.
 */
using System;

namespace LicenseGuard
{
	internal class RevisionAttribute : Attribute
	{
		public RevisionAttribute(uint a)
		{
			this.revision = a;
		}

		public uint GetRevision()
		{
			return this.revision;
		}

		private uint revision;
	}
}
