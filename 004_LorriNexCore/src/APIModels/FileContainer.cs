/*
 * Describes one downloadable file by name, group, download link and date.
 */
using System;

namespace LorriNex.Core.APIModels
{
    public class FileContainer
    {
        public string FileName { get; set; }
        public string FileGroup { get; set; }
        public string DownloadLink { get; set; }
        public DateTime FileDate { get; set; }
    }
}
