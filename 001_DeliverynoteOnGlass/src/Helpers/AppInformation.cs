/*
 * Provides the application's package identifier as a fixed string through the IAppInformation
 * interface.
 */
using DeliverynoteOnGlass.Interfaces; 
 
namespace DeliverynoteOnGlass.Helpers 
{ 
    public class AppInformation : IAppInformation 
    { 
        public string PackageName 
        { 
            get { return "at.fenronix.dornerdeliverynote"; } 
        } 
    } 
}
