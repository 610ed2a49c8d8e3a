/*
 * Exposes the directory separator as a string through Dir.Sep and the current user's name through
 * Env.UserName.
 */
using System;
using System.IO;

namespace Mivolin.Common.Utility.CompactFramework.Hacks
{
    public static class Dir
    {
        public static readonly string Sep = Path.DirectorySeparatorChar.ToString();
    }

    public static class Env
    {
        public static string UserName
        {
            get { return Environment.UserName; }
        }
    }
}
