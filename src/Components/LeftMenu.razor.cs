using Microsoft.AspNetCore.Components;

namespace DalviVik.Components
{
    public partial class LeftMenu
    {
        
    }
}
