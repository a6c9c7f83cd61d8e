/*
 * Exception that holds download error text in its public DownloadErrorMessage field.
 */
using System;

namespace Brarorix.Concept.Global.NetworkResources
{
    public class DownloadErrorException : Exception
    {
        public String DownloadErrorMessage;
        public DownloadErrorException(String message)
        {
            DownloadErrorMessage = message;
        }
    }
}
