/*
 * Holds a line number with a comment, with a parameterless constructor and public setters so
 * serializers that need them can rebuild it.
 */
using System;

namespace Meldemex.Core.Utilities.Log4NetFileComparer
{
   [Serializable]
   public class RememberedLine
   {
      public RememberedLine()
      {
      }

      public RememberedLine(int lineNumber, string comment)
      {
         LineNumber = lineNumber;
         Comment = comment;
      }
      public int LineNumber { get; set; }
      public string Comment { get; set; }
   }
}
