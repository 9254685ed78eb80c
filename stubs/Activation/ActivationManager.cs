// Stand-in for the maker's licence library (SelsaRen.Activation) and its licence server, which
// cannot be had here. The server always refuses: the evaluation has expired, the version is Trial
// and there is no registration. No key, setting or date changes that.

namespace SelsaRen.Activation
{
    /// <summary>Licence editions.</summary>
    public enum ActivationVersion
    {
        Trial,
        Free,
        Community,
        Standard,
        Professional
    }

    /// <summary>Licence states.</summary>
    public enum ActivationState
    {
        Evaluation,
        EvaluationExpired,
        Activated
    }

    /// <summary>Licence state of a product, as the licence server answers it.</summary>
    public abstract class ActivationManager
    {
        /// <summary>The licence server refuses every product: the evaluation has expired.</summary>
        public ActivationState State
        {
            get { return ActivationState.EvaluationExpired; }
        }

        /// <summary>The edition granted: Trial, since nothing is registered.</summary>
        public ActivationVersion Version
        {
            get { return ActivationVersion.Trial; }
        }

        /// <summary>The registration the server holds: none.</summary>
        public string RegistrationInformation
        {
            get { return string.Empty; }
        }
    }

    /// <summary>Licence state of Enforce.</summary>
    public class Enforce2019ActivationManager : ActivationManager
    {
        public static Enforce2019ActivationManager Instance
        {
            get { return DllActivationManager<Enforce2019ActivationManager>.Instance; }
        }
    }

    /// <summary>One shared manager per product.</summary>
    public static class DllActivationManager<T> where T : ActivationManager, new()
    {
        public static readonly T Instance = new T();
    }
}
