// Stand-in for the pendant framework's exception helpers: rethrow, wrap and throw, or report.
using System;

namespace DRAVEVIO.Robotics.Tps
{
    /// <summary>A failure inside the pendant framework or one of its pages.</summary>
    public class GeneralException : Exception
    {
        public GeneralException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public static class ExceptionHelp
    {
        public static void ReThrowException(object sender, string method, GeneralException exception)
        {
            throw exception;
        }

        public static void GenerateException(object sender, string method, Exception exception)
        {
            throw new GeneralException(sender.GetType().Name + "." + method + ": " + exception.Message, exception);
        }

        public static void HandleException(object sender, string method, Exception exception)
        {
            Console.Error.WriteLine("{0}.{1}: {2}", sender.GetType().Name, method, exception);
        }
    }
}
