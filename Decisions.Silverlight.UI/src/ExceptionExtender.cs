/*
 * Builds a text report for an exception and its whole InnerException chain, innermost exception
 * first, with each message followed by its stack frames.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorveNor;

namespace Decisions.Silverlight.UI
{
    public static class ExceptionExtender
    {
        public static string GetExceptionDetails(this Exception ex)
        {
            if (ex == null)
                return string.Empty;

            StringBuilder message = new StringBuilder();

            // The stack reverses the chain: for ex wrapping A wrapping B, the pops give B, then A,
            // then ex, so the root cause is printed first.
            Stack<Exception> stack = new Stack<Exception>();
            for (Exception curr = ex; curr != null; curr = curr.InnerException)
                stack.Push(curr);

            while (stack.Count > 0) 
            {
                Exception err = stack.Pop();

                message.AppendLine(err.Message);
                try
                {
                    StackTrace stackTrace = new StackTrace(err);
                    StringBuilder errorMessages = new StringBuilder();                   
                    
                    // Reversing the frames and then inserting each line at position 0 restores the
                    // original order: frames X, Y, Z are visited as Z, Y, X and end up as X, Y, Z.
                    foreach(var frame in stackTrace.GetFrames().Reverse())
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.AppendFormat("    at {0}.{1}.{2}, {3} (IL offset: 0x{4})",                                        
                                            frame.GetMethod().ReflectedType.FullName,
                                            frame.GetMethod().ReflectedType.Name,
                                            frame.GetMethod().Name,
                                            frame.GetMethod().ReflectedType.Assembly.FullName,
                                            frame.GetILOffset().ToString("x"));
                        builder.AppendLine();
                        errorMessages.Insert(0,builder.ToString());
                    }
                    message.Append(errorMessages);

                }catch (Exception)
                {
                    // Any failure while reading the frames falls back to that exception's own
                    // StackTrace text.
                    message.Append(err.StackTrace);
                }
            }

            return message.ToString(); 
        }
    }
}
