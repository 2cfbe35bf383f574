/*
 * Stores a folder with one sub-folder and one report, then reads the picker tree from the report
 * view service's client in two ways. GetReportsForTree yields a Current Folder node with the
 * folder's reports. GetFolderReportsForTree yields the folder's content, where sub-folders sit
 * under a Folders node and reports are the nodes that carry a ReportId.
 */
using System;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Portal
{
    /// <summary>The report picker's tree (PageController.DisplayReportView) through the report view service's client. Needs the local PostgreSQL.</summary>
    public class PageReportTreeTests
    {
        [Fact]
        public void TreeHoldsTheCurrentFolderReportsAndItsSubFolders()
        {
            SessionUserContext user = ServerFixture.Login();
            string folderId = Guid.NewGuid().ToString();
            FolderService.Instance.EnsureFolder(folderId, "Sales", null);
            // The sub-folder's ID extends the parent's, and the parent ID is passed so it nests.
            FolderService.Instance.EnsureFolder(folderId + "/q1", "Q1", folderId);
            new ORM<StoredReport>().Store(new StoredReport { ReportId = Guid.NewGuid().ToString(), ReportName = "Orders", FolderId = folderId, Definition = new ReportDefinition() });

            ReportViewServiceClient service = new ReportViewServiceClient();
            // Only the Current Folder node is read from the tree.
            ReportForTree current = service.GetReportsForTree(user, null, null, folderId, false, true, false).Single(n => n.Name == "Current Folder");
            Assert.Equal("Orders", current.Children.Single().Name);
            ReportForTree[] content = service.GetFolderReportsForTree(user, folderId);
            Assert.Equal("Q1", content.Single(n => n.Name == "Folders").Children.Single().Name);
            // Report nodes are told from folder nodes by a non-null ReportId.
            Assert.Equal("Orders", content.Single(n => n.ReportId != null).Name);
        }
    }
}
