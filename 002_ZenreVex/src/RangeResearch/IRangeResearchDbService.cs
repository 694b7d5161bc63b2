/*
 * Saves range reports and, by report id, reads them back, checks for data, deletes them or reads
 * headers.
 */
namespace ZenreVex.RangeResearch {
    public interface IRangeResearchDbService {
        void SaveReport(RangeReportResult result);
        /// <summary>
        /// Loading reports per-player progress to the given observer.
        /// </summary>
        RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);
        bool HasData(int reportId);
        void DeleteReport(int reportId);
        RangeReportResultHeader GetReportHeader(int reportId);
    }
}
