/*
 * Runs the SecurePDFDemo entry point in-process with command-line style arguments, then reopens
 * the PDFs it writes with PDFsharp to check the result. Each test instance gets its own temporary
 * folder holding a three-page unencrypted source PDF, made in the constructor and deleted with its
 * contents in Dispose. Run captures what Main prints so tests can compare messages.
 */
using System;
using System.IO;
using System.Reflection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace SecurePDFDemo.Tests
{
    // Runs securepdf's own Main with the arguments a user types, on PDFs made here.
    public class ProgramTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("securepdf").FullName;
        private readonly string source;

        public ProgramTests()
        {
            source = Path.Combine(folder, "source.pdf");
            using (PdfDocument document = new PdfDocument())
            {
                for (int i = 0; i < 3; i++)
                    document.AddPage();
                document.Save(source);
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console.SetOut is process-wide, so the original writer is restored in finally even
            // when Main throws; otherwise later tests would print into this buffer.
            Console.SetOut(output);
            try
            {
                // The argument array is wrapped as the single parameter of Main.
                Assembly.Load("SecurePDFDemo").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void SecuringAppliesPasswordsPermissionsAndKeySize()
        {
            string secured = Path.Combine(folder, "secured.pdf");
            Run("/pdf:" + source, "/noprint", "/nocopy", "/keysize:40", "/userpswd:user", "/ownerpswd:owner", "/out:" + secured);

            // Opening without any password must fail, which shows the user password is enforced.
            Assert.ThrowsAny<Exception>(() => PdfReader.Open(secured, PdfDocumentOpenMode.Import));
            using (PdfDocument document = PdfReader.Open(secured, "user", PdfDocumentOpenMode.Import))
            {
                Assert.Equal(3, document.PageCount);
                Assert.False(document.SecuritySettings.PermitPrint);
                Assert.False(document.SecuritySettings.PermitExtractContent);
                // Annotations were not denied, so this permission stays granted: only the named
                // flags are cleared.
                Assert.True(document.SecuritySettings.PermitAnnotations);
                // The encryption dictionary's /Length holds the key size in bits, so 40 confirms
                // /keysize:40 took effect.
                Assert.Equal(40, document.SecurityHandler.Elements.GetInteger("/Length"));
            }
        }

        [Theory]
        [InlineData("/ownerpswd:owner")]
        [InlineData("/userpswd:user")]
        public void RemovingSecurityWritesAnUnencryptedCopy(string password)
        {
            string secured = Path.Combine(folder, "secured.pdf");
            string plain = Path.Combine(folder, "plain.pdf");
            Run("/pdf:" + source, "/userpswd:user", "/ownerpswd:owner", "/out:" + secured);
            // Either password is enough, and opening the copy without one proves the encryption is
            // gone.
            Run("/pdf:" + secured, "/removesecurity", password, "/out:" + plain);

            using (PdfDocument document = PdfReader.Open(plain, PdfDocumentOpenMode.Import))
                Assert.Equal(3, document.PageCount);
        }

        [Theory]
        [InlineData("The user or owner password is required when removing security.", "/removesecurity")]
        [InlineData("Invalid key size.", "/keysize:64")]
        [InlineData("The source pdf file is not specified.", null)]
        public void InvalidArgumentsPrintTheirMessageAndWriteNothing(string message, string argument)
        {
            string output = Path.Combine(folder, "out.pdf");
            // A null argument drops /pdf: entirely, which triggers the missing-source message.
            string printed = argument == null
                ? Run("/noprint", "/out:" + output)
                : Run("/pdf:" + source, argument, "/out:" + output);

            Assert.StartsWith(message + Environment.NewLine + "Usage:", printed);
            // No output file may exist, so validation must stop before anything is written.
            Assert.False(File.Exists(output));
        }
    }
}
