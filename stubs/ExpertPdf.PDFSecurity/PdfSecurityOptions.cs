// Stand-in for ExpertPdf's PDF security library; the PDF work is handed to PDFsharp.
namespace ExpertPdf.PDFSecurity
{
    public class PdfSecurityOptions
    {
        public bool CanAssembleDocument { get; set; }
        public bool CanCopyContent { get; set; }
        public bool CanEditAnnotations { get; set; }
        public bool CanEditContent { get; set; }
        public bool CanFillFormFields { get; set; }
        public bool CanPrint { get; set; }
        public EncryptionKeySize KeySize { get; set; }
        public string UserPassword { get; set; }
        public string OwnerPassword { get; set; }
    }
}
