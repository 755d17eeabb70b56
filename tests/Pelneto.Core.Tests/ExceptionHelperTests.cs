/*
 * A nested type's name contains a '+' and the data key contains a space, and neither may appear in
 * an XML element name. DetailedExceptionToString must still write the Message element.
 */
using System;
using Pelneto.Util;
using Xunit;

namespace Pelneto.Core.Tests
{
  public class ExceptionHelperTests
  {
    private class Outer
    {
      public class NestedException : Exception
      {
        public NestedException() : base("m") { }
      }
    }

    [Fact]
    public void ANestedExceptionTypeAndADataKeyWithASpaceAreWritten()
    {
      var exception = new Outer.NestedException();
      exception.Data["a key"] = 1;
      Assert.Contains("<Message>m</Message>", ExceptionHelper.DetailedExceptionToString(exception));
    }
  }
}
