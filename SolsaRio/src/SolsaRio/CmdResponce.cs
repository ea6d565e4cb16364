/*
 * Carries a command's outcome: a success flag, an optional message and, in the generic subclass, a
 * typed result object; both classes are internal to the assembly.
 */
namespace SolsaRio
{
    internal class CmdResponce : ICmdResponce
    {
        public bool IsSuccessful { get; set; }

        public string Msg { get; set; }

        public CmdResponce(bool result, string msg = null)
        {
            IsSuccessful = result;
            Msg = msg;
        }
    }

    internal class CmdResponce<T> : CmdResponce, ICmdResponce<T>
    {
        public T Result { get; set; }

        public CmdResponce(bool result, T resultObj, string msg = null) : base(result, msg)
        {
            Result = resultObj;
        }
    }
}
