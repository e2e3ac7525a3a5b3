/*
 * Extracts the profile description text from an ICC profile stream by parsing it into an
 * IccProfile and looking up the description tag.
 */
using System;
using System.IO;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;
using WelviMex.Basic.Properties;
using static WelviMex.Basic.Icc.IccFormat;

namespace WelviMex.Basic.Icc
{
    public class GamutElement
    {
        public Vector lab;
        public Vector rgb;
    }


    public class IccHelper
    {
        public static string GetICCDesc(Stream iccStream)
        {
            string result = Resources.ProfileDescTagIsUndefined;
            // Any exception while parsing is swallowed, so a truncated or malformed stream, or a
            // tag that is not an IccTagDesc, returns the resource default.
            try
            {
                IccProfile prof = new IccProfile();
                prof.ReadProfile(iccStream);
                IccTagDesc ts = prof.GetTag(icTagSignature.icSigProfileDescriptionTag) as IccTagDesc;
                if (ts != null)
                {
                    result = ts.Text;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
