/*
 * Defines two address records with public fields; the second adds a second street line and an
 * error message and code. Each constructor calls ClearAddress, so strings start empty rather than
 * null and coordinates start at zero.
 */
namespace LordeVan.Utilities.Mapping
{
  
    public class SyradexAddress
    {
        public string StreetAddress, Suite, City, State, PostalCode, Country;
        public double Latitude, Longitude;
        public SyradexAddress()
        {
            ClearAddress();
        }
        /// <summary>
        /// Calling this on an existing instance resets every field, so the object can be reused.
        /// </summary>
        public void ClearAddress()
        {
            StreetAddress = "";
            Suite = "";
            City = "";
            State = "";
            PostalCode = "";
            Country = "";
            Latitude = 0;
            Longitude = 0;
        }
    }

    public class SyradexAddressEH
    {
        public string StreetAddress, StreetAddress2, Suite, City, State, PostalCode, Country, ErrorMsg;
        public double Latitude, Longitude;
        public int ErrorType;
        public SyradexAddressEH()
        {
            ClearAddress();
        }
        /// <summary>
        /// This also resets ErrorMsg and ErrorType, so no error from an earlier use stays on a
        /// reused instance.
        /// </summary>
        public void ClearAddress()
        {
            StreetAddress = "";
            StreetAddress2 = "";
            Suite = "";
            City = "";
            State = "";
            PostalCode = "";
            Country = "";
            Latitude = 0;
            Longitude = 0;
            ErrorMsg = "";
            ErrorType = 0;
        }
    }
}
