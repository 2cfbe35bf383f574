/*
 * Collects, for a folder, each assignment's name and the users it is assigned to. When isCurrent
 * is true, the assignment service supplies the folder's assignments filtered by state name.
 * Otherwise the folder's entity summaries are filtered to the Assignment type and read from their
 * stored data. Both calls use the current user context from Security.ContextHolder.
 */
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.Folder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    /// <summary>
    /// Holder that pairs an entity name with its list of assignees, which may be null.
    /// </summary>
    public class AssignmentResult
    {
        private string name;
        private string[] assignments;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string[] Assignments
        {
            get { return assignments; }
            set { assignments = value; }
        }

    }
    public static class AssignmentHelper
    {
        public static List<AssignmentResult> GetAssignments(bool isCurrent, string folderId, string stateName)
        {
            List<AssignmentResult> results = new List<AssignmentResult>();
            if (isCurrent)
            {
                Assignment[] assignments = new AssignmentServiceClient().GetAssignmentsInFolderByAssignmentState(Security.ContextHolder.GetCurrentUserContext(), folderId, stateName);
                // A null reply from the service yields an empty list rather than an exception.
                foreach (var assignment in assignments ?? new Assignment[0])
                {
                    var result = new AssignmentResult();
                    result.Name = assignment.EntityName;
                    // Trim and split drop empty entries but not padding inside them, so " a,, b "
                    // gives "a" and " b". A null AllAssignments leaves Assignments null.
                    result.Assignments = assignment.AllAssignments?.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    results.Add(result);
                }
            }
            else
            {
                var assignments = new FolderServiceClient().GetFolderEntitySummaries(Security.ContextHolder.GetCurrentUserContext(), folderId);
                if (assignments != null)
                {
                    // Summaries are matched on the full type name of Assignment. Those whose data
                    // is missing or is not an Assignment are skipped below.
                    var assignmentsToDisplay = assignments.Where(f => f.EntityFullTypeName == typeof (Assignment).FullName).ToArray();

                    if (assignmentsToDisplay.Length > 0)
                    {
                        foreach (var historicAssignment in assignmentsToDisplay)
                        {
                            Assignment assignment = historicAssignment.EntityData?.OutputValue as Assignment;
                            if (assignment != null)
                            {
                                var result = new AssignmentResult();
                                result.Name = assignment.EntityName;
                                // Unlike the current branch, empty entries are kept here, so
                                // "a,,b" gives three items.
                                result.Assignments = string.IsNullOrEmpty(historicAssignment.AssignedTo)
                                    ? null
                                    : (historicAssignment.AssignedTo).Split(',');
                                results.Add(result);
                            }
                        }
                    }
                }
            }
            return results;
        }
    }
}
