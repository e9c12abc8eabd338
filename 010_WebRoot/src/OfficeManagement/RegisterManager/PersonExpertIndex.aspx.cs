using System;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public class PersonExpertIndex : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
