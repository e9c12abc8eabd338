namespace WebRoot.publicInfo.OfficeManagement.ShowSelect
{


    public partial class NCProjectMono
    {

    }
}
