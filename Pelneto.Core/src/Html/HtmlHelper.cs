/*
 * Checks, ignoring case, whether a Content-Type value starts with text/html, so trailing
 * parameters such as a charset still match.
 */
using System;
using Pelneto.Extensions;

namespace Pelneto.Html
{
  public static class HtmlHelper
  {
    #region Static methods

    public static bool IsHtmlContent(string contentType)
    {
      contentType.CheckNotNull(nameof(contentType));
      return contentType.ToUpperInvariant().StartsWith("TEXT/HTML", StringComparison.Ordinal);
    }
    #endregion
  }
}
