namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Decides whether retrieving the objects of a commit shall be retried after an error.
    /// </summary>
    /// <param name="nProjectID">The id of the ZALDETOR project.</param>
    /// <param name="stCommitID">The id of the commit.</param>
    /// <param name="stError">The error that occurred.</param>
    /// <returns><see langword="true" />, if the retrieval shall be retried, <see langword="false" /> otherwise.</returns>
    public delegate bool ZALDETORGetObjectsRetryHandler(long nProjectID, string stCommitID, string stError);
}
