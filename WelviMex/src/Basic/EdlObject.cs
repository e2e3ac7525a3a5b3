/*
 * Serializable type adding no members of its own to INPCBase.
 */
using System;

namespace WelviMex.Basic
{
    [Serializable]
    public class EdlObject : INPCBase
    {

    }
}
