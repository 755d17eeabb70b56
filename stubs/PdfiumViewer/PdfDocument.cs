// A small stand-in for the outside library PdfiumViewer, written from its caller in this repo
// (CytaviaPrint): load a PDF and give a PrintDocument that prints its pages. The pages are
// rendered by pdftoppm (Debian package poppler-utils) instead of the native pdfium.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        /// <summary>
        /// Every page is rasterized once, at this fixed resolution, when the PDF is loaded.
        /// PdfiumViewer instead renders each page through pdfium while it is printed.
        /// </summary>
        private const int Dpi = 150;
        private readonly string _pagesFolder;
        private readonly string[] _pages;

        private PdfDocument(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("PDF not found", path);
            _pagesFolder = Path.Combine(Path.GetTempPath(), "pdfium-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_pagesFolder);
            var psi = new ProcessStartInfo("pdftoppm", $"-r {Dpi} -png \"{path}\" \"{Path.Combine(_pagesFolder, "p")}\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(psi))
            {
                var error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                _pages = Directory.GetFiles(_pagesFolder, "p-*.png");
                Array.Sort(_pages, StringComparer.Ordinal);
                if (p.ExitCode != 0 || _pages.Length == 0)
                {
                    Dispose();
                    throw new IOException($"pdftoppm could not render '{path}' (exit {p.ExitCode}): {error}");
                }
            }
        }

        public static PdfDocument Load(string path) => new PdfDocument(path);

        /// <summary>Prints each page scaled to fit the printed page.</summary>
        public PrintDocument CreatePrintDocument() => new PdfPrintDocument(_pages);

        public void Dispose()
        {
            try { Directory.Delete(_pagesFolder, true); } catch (IOException) { }
        }

        private sealed class PdfPrintDocument : PrintDocument
        {
            private readonly string[] _pages;
            private int _page;

            public PdfPrintDocument(string[] pages) => _pages = pages;

            protected override void OnBeginPrint(PrintEventArgs e)
            {
                // Printing always starts at the first page and runs through all pages, because the
                // printer settings' page range is never read. PdfiumViewer starts from
                // PrinterSettings.FromPage.
                _page = 0;
                base.OnBeginPrint(e);
            }

            protected override void OnPrintPage(PrintPageEventArgs e)
            {
                using (var image = Image.FromFile(_pages[_page]))
                {
                    var bounds = e.PageBounds;
                    var scale = Math.Min(bounds.Width / (image.Width * 100f / Dpi), bounds.Height / (image.Height * 100f / Dpi));
                    e.Graphics.DrawImage(image, bounds.X, bounds.Y, image.Width * 100f / Dpi * scale, image.Height * 100f / Dpi * scale);
                }
                e.HasMorePages = ++_page < _pages.Length;
                base.OnPrintPage(e);
            }
        }
    }
}
