/*
 * Reads a source PDF path, permission switches, an encryption key size and passwords from the
 * command line, then either encrypts the PDF with those restrictions or removes its security using
 * a password, writing the result to an output file. Main parses all arguments in a single pass and
 * validates what it collected. It then builds a PdfSecurityOptions object and hands it to
 * PdfSecurityManager for the save. RemoveQuotes cleans the file-name values, and InvalidArguments
 * prints usage text before Main returns early. Failures during the save are caught and only their
 * message is printed.
 */
using System;
using System.Linq;
using ExpertPdf.PDFSecurity;

namespace SecurePDFDemo
{
    class Program
    {
        static void Main(string[] args)
        {
            // With no arguments at all, only the usage text is printed and nothing else runs.
            if (args.Length == 0)
            {
                InvalidArguments();
            }
            else
            {
                // default values
                string sourcePdfFile = null;
                // This relative name is used when no non-empty /out: value is given, so the file
                // is written to the current working directory.
                string outPdfFile = "SecuredDocument.pdf";

                // Every permission starts allowed; each matching /no... switch turns one off, and
                // no switch turns it back on.
                bool canAssembleDocument = true;
                bool canCopyContent = true;
                bool canEditAnnotations = true;
                bool canEditContent = true;
                bool canFillFormFields = true;
                bool canPrint = true;
                EncryptionKeySize keySize = EncryptionKeySize.EncryptionKeySize128Bit;
                // An empty string means "not supplied"; the remove-security check below compares
                // against string.Empty to decide this.
                string ownerPassword = String.Empty;
                string userPassword = String.Empty;

                //default values
                bool removeSecurity = false;

                #region command line arguments processing
                // Each argument is tested against every switch independently, so switch order does
                // not matter. A repeated value switch keeps its last value, and unrecognised
                // arguments are silently ignored. Matching is case-sensitive, so "/PDF:x" is not
                // recognised.
                for (int argIndex = 0; argIndex < args.Length; argIndex++)
                {
                    string argument = args[argIndex];
                    if (argument.StartsWith("/pdf:"))
                    {
                        // gets the source pdf file name
                        string inputPdf = argument.Substring("/pdf:".Length, argument.Length - "/pdf:".Length);
                        // Quotes are stripped before trimming, so /pdf:"doc.pdf" gives doc.pdf. A
                        // bare /pdf: or /pdf:"" leaves an empty value and aborts with the usage
                        // text.
                        inputPdf = RemoveQuotes(inputPdf).Trim();
                        if (inputPdf != null && inputPdf.Length > 0)
                        {
                            sourcePdfFile = inputPdf;
                        }
                        else
                        {
                            Console.WriteLine("Invalid source pdf file name.");
                            InvalidArguments();
                            return;
                        }
                    }

                    // Unlike /pdf:, an empty /out: value is not an error; the previous or default
                    // output name is simply kept.
                    if (argument.StartsWith("/out:"))
                    {
                        // gets the output pdf file name
                        string outputPdf = argument.Substring("/out:".Length, argument.Length - "/out:".Length);
                        outputPdf = RemoveQuotes(outputPdf).Trim();
                        if (outputPdf != null && outputPdf.Length > 0)
                        {
                            outPdfFile = outputPdf;
                        }
                    }

                    if (argument.StartsWith("/keysize:"))
                    {
                        // gets the key size
                        string keySizeStr = argument.Substring("/keysize:".Length, argument.Length - "/keysize:".Length);
                        // A non-number such as /keysize:abc fails in Int32.Parse. A number outside
                        // the allowed pair, such as 256, hits the explicit throw. Both cases land
                        // in the catch and abort.
                        int keySizeInt = 128;
                        try
                        {
                            keySizeInt = Int32.Parse(keySizeStr);
                            if (keySizeInt != 40 && keySizeInt != 128)
                                throw new Exception("The keySize size must be 40 or 128.");
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("Invalid key size.");
                            InvalidArguments();
                            return;
                        }
                        // Only 40 or 128 can reach here, so the else branch means 128.
                        if (keySizeInt == 40)
                            keySize = EncryptionKeySize.EncryptionKeySize40Bit;
                        else
                            keySize = EncryptionKeySize.EncryptionKeySize128Bit;
                    }

                    if (argument.StartsWith("/userpswd:"))
                    {
                        // gets the user password
                        string inputUserPswd = argument.Substring("/userpswd:".Length, argument.Length - "/userpswd:".Length);
                        // Passwords are taken exactly as given, without RemoveQuotes or Trim, so
                        // any quotes or spaces left in the argument become part of the password.
                        if (inputUserPswd != null)
                        {
                            userPassword = inputUserPswd;
                        }
                    }

                    if (argument.StartsWith("/ownerpswd:"))
                    {
                        // gets the owner password
                        string inputOwnerPswd = argument.Substring("/ownerpswd:".Length, argument.Length - "/ownerpswd:".Length);
                        if (inputOwnerPswd != null)
                        {
                            ownerPassword = inputOwnerPswd;
                        }
                    }

                    // Permission switches take no value and must match the whole argument exactly.
                    if (argument == "/noassembly")
                    {
                        canAssembleDocument = false;
                    }

                    if (argument == "/nocopy")
                    {
                        canCopyContent = false;
                    }

                    if (argument == "/noeditannot")
                    {
                        canEditAnnotations = false;
                    }

                    if (argument == "/noeditcontent")
                    {
                        canEditContent = false;
                    }

                    if (argument == "/nofillform")
                    {
                        canFillFormFields = false;
                    }

                    if (argument == "/noprint")
                    {
                        canPrint = false;
                    }

                    if (argument == "/removesecurity")
                    {
                        removeSecurity = true;
                    }
                }
                #endregion

                // This is checked after the loop so /pdf: can appear anywhere among the arguments.
                if (sourcePdfFile == null)
                {
                    Console.WriteLine("The source pdf file is not specified.");
                    InvalidArguments();
                    return;
                }

                string unSecurePassword = string.Empty; // for removing security
                // When both passwords are given, the owner password is used. For example,
                // /userpswd:u /ownerpswd:o /removesecurity sends "o" to SaveUnSecuredPdfToFile.
                if (removeSecurity == true)
                {
                    if (userPassword == string.Empty && ownerPassword == string.Empty)
                    {
                        Console.WriteLine("The user or owner password is required when removing security.");
                        InvalidArguments();
                        return;
                    }
                    else if (ownerPassword != string.Empty)
                        unSecurePassword = ownerPassword;
                    else if (userPassword != string.Empty)
                        unSecurePassword = userPassword;
                }

                // prepare the security options
                PdfSecurityOptions securityOptions = new PdfSecurityOptions();
                // The options are built in both modes; in remove mode the chosen password is also
                // passed separately to the save call.
                securityOptions.CanAssembleDocument = canAssembleDocument;
                securityOptions.CanCopyContent = canCopyContent;
                securityOptions.CanEditAnnotations = canEditAnnotations;
                securityOptions.CanEditContent = canEditContent;
                securityOptions.CanFillFormFields = canFillFormFields;
                securityOptions.CanPrint = canPrint;
                // set the encryption key size
                securityOptions.KeySize = keySize;
                // set the user password
                securityOptions.UserPassword = userPassword;
                // set the owner password
                securityOptions.OwnerPassword = ownerPassword;
                #region apply the security options and save source pdf to disk
                // create the PdfSecurityManager with the passed options
                PdfSecurityManager pdfSecurityManager = new PdfSecurityManager(securityOptions);
                // Any exception from either save call is reduced to a printed message. Because
                // Main returns void and nothing is rethrown, the process still ends with exit code
                // 0.
                try
                {
                    if (removeSecurity == true)
                    {
                        pdfSecurityManager.SaveUnSecuredPdfToFile(sourcePdfFile, outPdfFile, unSecurePassword);
                    }
                    else
                        pdfSecurityManager.SaveSecuredPdfToFile(sourcePdfFile, outPdfFile);
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.Message);
                }
                #endregion
            }
        }

        // a helper function to remove quotes from command line arguments
        public static string RemoveQuotes(string quotedString)
        {
            // At most one leading and one trailing quote are removed, each checked on its own, so
            // "a.pdf with no closing quote becomes a.pdf. A lone " becomes empty after the first
            // step, and EndsWith is then false on the empty string.
            string str = quotedString;
            if (str.StartsWith("\""))
            {
                str = str.Substring(1, str.Length - 1);
            }
            if (str.EndsWith("\""))
            {
                str = str.Substring(0, str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// Writes the switch syntax and two example command lines to the console; every caller
        /// returns right after it, so nothing is processed.
        /// </summary>
        private static void InvalidArguments()
        {

            Console.WriteLine("Usage: securepdf.exe /pdf:source_pdf_file [/noassembly] [/nocopy] [/noeditannot] [/noeditcontent] [/nofillform] [/noprint]" +
               " [/keysize:(40|128)] [/userpswd:user_password] [/ownerpswd:owner_password] [/removesecurity] /out:out_pdf_file");
            Console.WriteLine(
                        "When /removesecurity is present, the owner or user password is required. " +
                        "In the example below you can see how to set password protection and how to remove security settings");
            Console.WriteLine(
                    "Set password example: securepdf.exe /pdf:source_file.pdf /noprint /keysize:128 /ownerpswd:myownerpswd /userpswd:myuserpswd " +
                    "/out:SecuredDocument.pdf");
            Console.WriteLine(
                "Remove security example: securepdf.exe /pdf:source_file.pdf /noprint /userpswd:myuserpswd " +
                "/removesecurity /out:UnSecuredDocument.pdf");
        }
    }
}
