// Stand-in for ExpertPdf's PDF security library; the PDF work is handed to PDFsharp.
namespace ExpertPdf.PDFSecurity
{
    public enum EncryptionKeySize
    {
        EncryptionKeySize40Bit,
        EncryptionKeySize128Bit
    }
}
