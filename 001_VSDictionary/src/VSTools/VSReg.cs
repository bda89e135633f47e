/*
 * Reads and writes engine settings under one fixed HKEY_LOCAL_MACHINE subkey. VSAPI_IsInstalled
 * chains three lookups: the API flag must be 1 or 2, the first comma-separated entry of VOICE
 * gives an index n, and VoicePath{n} must name an existing file or directory. The option XML is
 * read back as one string and written either as a string or as a multi-string; failed reads yield
 * null or an empty string.
 */
using System;
using Microsoft.Win32;

namespace VSTools
{
    // =======================
    // VSレジストリ
    // =======================
    static class VSReg
    {
        private static RegistryKey _regkey = Registry.LocalMachine;

        private const string VS_REG_KEY = @"SOFTWARE\DRAVIRIA_BUSINESS\VoiceSommelier\VSAPI";
        private const string VS_REG_VAL_FALG = "API";
        private const string VS_REG_VAL_VOICE = "VOICE";
        private const string VS_REG_VAL_VPATH_N = "VoicePath{0}";
        private const string VS_REG_VAL_OPTION = "OptXML";

        /// <summary>
        /// Any failure, including a missing subkey (OpenSubKey returns null, so the GetValue call
        /// throws), is caught and reported as null, the same as an absent value.
        /// </summary>
        private static object GetRegValue(string key)
        {
            try
            {
                RegistryKey rk = _regkey.OpenSubKey(VS_REG_KEY);
                object o = rk.GetValue(key);
                rk.Close();
                return o;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetRegString(string key)
        {
            object o = GetRegValue( key );
            if (o == null)
            {
                return string.Empty;
            }
            // A multi-string value comes back as string[]; its lines are joined with no separator,
            // so {"<a>", "</a>"} becomes "<a></a>".
            if (o.GetType() == typeof(string[]))
            {
                return string.Join( "", (string[])o );
            }
            return (string)o;
        }

        public static bool VSAPI_IsInstalled(ref string voicepath)
        {
            object flag = GetRegValue(VS_REG_VAL_FALG);
            if (flag == null)
            {
                return false;
            }
            // The flag is unboxed as int, which fits a DWORD value; only 1 and 2 count as
            // installed.
            if ((int)flag != 1
                && (int)flag != 2)
            {
                return false;
            }

            // Example: VOICE "2,5" gives n = 2, so VoicePath2 is read; an empty or non-numeric
            // first entry fails TryParse.
            string[] v = GetRegString(VS_REG_VAL_VOICE).Split(',');
            if (v.Length == 0)
            {
                return false;
            }
            int n;
            if ( ! int.TryParse(v[0], out n) )
            {
                return false;
            }
            string path = string.Empty;
            path = GetRegString(string.Format(VS_REG_VAL_VPATH_N, n));
            if (string.IsNullOrEmpty( path ))
            {
                return false;
            }
            if ( ! System.IO.Directory.Exists( path ) 
                && ! System.IO.File.Exists( path ) )
            {
                return false;
            }
            // voicepath is assigned only on success; on every false return the caller's value is
            // left as it was.
            voicepath = path;
            return true;
        }

        public static string GetOptionRegPath()
        {
            // Returns a display path, not a value: the root key name, subkey and value name joined
            // by Path.Combine, such as "HKEY_LOCAL_MACHINE\SOFTWARE\...\VSAPI\OptXML", or "" when
            // the subkey or the OptXML value is absent.
            RegistryKey rk = _regkey.OpenSubKey(VS_REG_KEY);
            if (rk == null)
            {
                return "";
            }
            string[] values = rk.GetValueNames();
            rk.Close();
            foreach (string v in values)
            {
                if (v == VS_REG_VAL_OPTION)
                {
                    return System.IO.Path.Combine(
                        System.IO.Path.Combine(_regkey.Name, VS_REG_KEY), 
                        VS_REG_VAL_OPTION);
                }
            }
            return "";
        }

        public static string GetOptionXML()
        {
            return GetRegString(VS_REG_VAL_OPTION);
        }

        /// <summary>
        /// CreateSubKey opens the key for writing and creates it if needed; writing under
        /// HKEY_LOCAL_MACHINE normally needs administrator rights, and a failure at either step
        /// returns false, with the finally closing the key on every path after it was opened.
        /// </summary>
        public static bool WriteOptionXML(string OptXML)
        {
            RegistryKey rk;
            try
            {
                rk = _regkey.CreateSubKey(VS_REG_KEY);
            }
            catch (Exception)
            {
                return false;
            }

	        try
	        {
                rk.SetValue(VS_REG_VAL_OPTION, OptXML);
	        }
	        catch (Exception)
	        {
                return false;
	        }
            finally
            {
                rk.Close();
            }
            return true;            
        }

        /// <summary>
        /// Same as the string overload, but SetValue stores a string[] as a multi-string value,
        /// which GetRegString later joins back together.
        /// </summary>
        public static bool WriteOptionXML(string[] OptXML)
        {
            RegistryKey rk;
            try
            {
                rk = _regkey.CreateSubKey(VS_REG_KEY);
            }
            catch (Exception)
            {
                return false;
            }

            try
            {
                rk.SetValue(VS_REG_VAL_OPTION, OptXML);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                rk.Close();
            }
            return true;
        }
    }
}
