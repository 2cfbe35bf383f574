namespace TorveNor.Design.Form
{
    /// <summary>The client of the FormService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class FormServiceClient
    {
    }
}
