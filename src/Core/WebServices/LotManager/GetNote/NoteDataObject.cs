/*
 * Plain data object of the GetNote web service, holding a note's text and author fields.
 */
using System;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    /// <summary>
    /// One note on a storage job.
    /// </summary>
    public class NoteDataObject
    {
        public long ID { get; set; }

        public string Type { get; set; }

        public string Text { get; set; }

        public string Username { get; set; }

        public string Fullname { get; set; }

        /// <summary>
        /// Timestamp is a DateTime, while TimestampTzAdjusted stays text.
        /// </summary>
        public DateTime Timestamp { get; set; }

        public string TimestampTzAdjusted { get; set; }

        public string Excerpt { get; set; }
    }
}
