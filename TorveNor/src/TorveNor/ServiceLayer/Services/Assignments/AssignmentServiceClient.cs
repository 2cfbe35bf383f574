namespace TorveNor.ServiceLayer.Services.Assignments
{
    /// <summary>The client of the AssignmentService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class AssignmentServiceClient
    {
    }
}
