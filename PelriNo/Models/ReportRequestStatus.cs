namespace PelriNo.Models
{
    // Status ids of a medical report request (MedReport_REQUEST.STATUS_ID); the API uses the same ids (a new request is sent with 1: InProgress).
    public enum ReportRequestStatus
    {
        /// <summary>
        /// Ids follow declaration order: Completed 0, InProgress 1, Rejected 2; reordering changes
        /// them.
        /// </summary>
        Completed,
        InProgress,
        Rejected
    }
}
