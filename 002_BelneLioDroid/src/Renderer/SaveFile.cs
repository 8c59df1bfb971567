/*
 * Writes an in-memory PDF to a file in the Constants.kLocalAudioPath directory and returns the
 * file's full path, or null if any step throws.
 */
using System;
using System.IO;
using NorveLix.Interfaces;
using NorveLix.Services;
using BelneLio.Droid;
using NorveLix.Utils;
using PCLStorage;

namespace BelneLio.Droid.Renderer
{
    /// <summary>
    /// Defines the <see cref="SaveFile" />.
    /// </summary>
    public class SaveFile : ISave
    {
        /// <summary>
        /// The Save.
        /// </summary>
        /// <param name="fileNamePath">The fileNamePath<see cref="string"/>.</param>
        /// <param name="stream">The stream<see cref="MemoryStream"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string Save(string fileNamePath, MemoryStream stream)
        {
            try
            {
                // The extension is always appended, so "report" becomes "report.pdf", and a name
                // that already ends in .pdf gets a second one.
                string fileName = fileNamePath + ".pdf";
                var fileFullPath = Path.Combine(Constants.kLocalAudioPath, fileName);

                // Any file with the same name is removed first, so each save replaces the earlier
                // file.
                if (System.IO.File.Exists(fileFullPath))
                {
                    System.IO.File.Delete(fileFullPath);
                }

                // ToArray copies the stream's whole contents, whatever its current Position.
                System.IO.File.WriteAllBytes(fileFullPath, stream.ToArray());

                return fileFullPath.ToString();
            }
            catch (Exception e)
            {
               // Any failure, such as a missing directory, is logged and returned to the caller as
               // a null path instead of being rethrown.
               e.AnalyticsLogError("Error while saving Transcript PDF File.");
               return null;
            }
        }
    }
}
