// Stand-in for NRActivation, the licence activation SDK that the authoring tool (002) checks its
// main licence (index 0) and its option licence (index 1, OCR and the PDF viewer) with, online and
// through flags in the registry. A licence server is not rebuilt, and this stand-in always refuses:
// no licence is ever activated, registered or active, no trial period is granted, and no flag is
// recorded. So the trial path at start, CanCommand.IsTrialMode (Build Book and Export barred) and
// CanOptionStart (OCR and the PDF viewer barred) stay in force.
namespace Velvevio.Renlevan.Authoring.Utility
{
    public class NRActivation
    {
        /// <summary>The SDK's activation object that registers over the internet.</summary>
        public static readonly NRActivation MyActivate = new NRActivation();

        /// <summary>Days left of the trial period: none is granted.</summary>
        public int TrialRemainingDays
        {
            get { return 0; }
        }

        /// <summary>Prepares activation of licence index; there is nothing to prepare.</summary>
        public static void InitActivation(int index)
        {
        }

        /// <summary>Activates over the internet: refused.</summary>
        public bool ActivateRegisterInternet()
        {
            return false;
        }

        /// <summary>Activates licence index: refused.</summary>
        public static bool ActivateRegister(int index)
        {
            return false;
        }

        /// <summary>Deactivates licence index: refused, as none is active.</summary>
        public static bool ActivateRemove(int index)
        {
            return false;
        }

        /// <summary>Shows the information of licence index; there is none to show.</summary>
        public static void ActivateInformation(int index)
        {
        }

        /// <summary>Whether licence index is active: never.</summary>
        public bool IsLicenceActivation(int index)
        {
            return false;
        }

        /// <summary>Whether licence index is in its trial period: none is granted.</summary>
        public bool IsTrialPeriod(int index)
        {
            return false;
        }

        /// <summary>The main licence's registry flag: never set.</summary>
        public static bool IsLicenceActivationFromRegistry()
        {
            return false;
        }

        /// <summary>Records the main licence's registry flag: nothing is recorded.</summary>
        public static void SetLicenceActivationToRegistry(bool isActivation)
        {
        }

        /// <summary>The option licence's registry flag: never set.</summary>
        public static bool IsOptionLicenceActivationFromRegistry()
        {
            return false;
        }

        /// <summary>Records the option licence's registry flag: nothing is recorded.</summary>
        public static void SetOptionLicenceActivationToRegistry(bool isActivation)
        {
        }

        /// <summary>Whether the option functions (OCR, the PDF viewer) may start: never.</summary>
        public static bool CanOptionStart()
        {
            return false;
        }
    }
}
