// Stand-in for ExpertPdf's PDF security library; the PDF work is handed to PDFsharp.
using System;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Security;

namespace ExpertPdf.PDFSecurity
{
    public class PdfSecurityManager
    {
        private readonly PdfSecurityOptions options;

        public PdfSecurityManager(PdfSecurityOptions options)
        {
            this.options = options;
        }

        public void SaveSecuredPdfToFile(string sourcePdfFile, string outPdfFile)
        {
            using (PdfDocument document = PdfReader.Open(sourcePdfFile, PdfDocumentOpenMode.Modify))
            {
                PdfSecuritySettings settings = document.SecuritySettings;
                settings.UserPassword = options.UserPassword;
                settings.OwnerPassword = options.OwnerPassword;
                // PDFsharp encrypts only with a password: permissions alone get an owner password no one knows
                if (String.IsNullOrEmpty(options.UserPassword) && String.IsNullOrEmpty(options.OwnerPassword))
                    settings.OwnerPassword = Guid.NewGuid().ToString("N");
                settings.PermitAssembleDocument = options.CanAssembleDocument;
                settings.PermitExtractContent = options.CanCopyContent;
                settings.PermitAnnotations = options.CanEditAnnotations;
                settings.PermitModifyDocument = options.CanEditContent;
                settings.PermitFormsFill = options.CanFillFormFields;
                settings.PermitPrint = options.CanPrint;
                settings.PermitFullQualityPrint = options.CanPrint;
                document.SecurityHandler.SetEncryption(options.KeySize == EncryptionKeySize.EncryptionKeySize40Bit
                    ? PdfDefaultEncryption.V2With40Bits : PdfDefaultEncryption.V2With128Bits);
                document.Save(outPdfFile);
            }
        }

        public void SaveUnSecuredPdfToFile(string sourcePdfFile, string outPdfFile, string password)
        {
            // PDFsharp modifies a document only with the owner password; importing its pages serves the user password too
            using (PdfDocument source = PdfReader.Open(sourcePdfFile, password, PdfDocumentOpenMode.Import))
            using (PdfDocument document = new PdfDocument())
            {
                foreach (PdfPage page in source.Pages)
                    document.AddPage(page);
                document.Save(outPdfFile);
            }
        }
    }
}
