/*
 * Maps a single-character certificate type code to the localized name of that identity document,
 * looked up through ResourcesHelper. Only the forward conversion is implemented.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
namespace WCATSWPF.Common.Converter
{
    class IDTypeConverter : IValueConverter
    {
        /// <summary>
        /// Keys are matched with the default case-sensitive string comparer, so "c" does not match
        /// "C". Codes not listed here, such as "5" or "B", get the unknown-certificate text.
        /// </summary>
        private static readonly IDictionary<string, string> _IDTypeMap = new Dictionary<string, string>()
        {
            { "0", "Res_ID" },
            { "1", "Res_ForeignPassport" },
            { "2", "Res_BusinessLicense" },
            { "3", "Res_CertificateOfOfficers" },
            { "4", "Res_SocialSecurityNumber" },
            { "C", "Res_PLACivilianCadreCertificate" },
            { "D", "Res_PoliceOfficerCertificate" },
            { "E", "Res_PLASoldierCertificate" },
            { "F", "Res_ResidenceBooklet" },
            { "G", "Res_HongKongAndMacaoReturnPass" },
            { "H", "Res_TaiwanPassAndOtherValidTravelPermits" },
            { "J", "Res_NationalPassport" },
            { "K", "Res_CertificateForCivilianCadresOfTheArmedPoliceForce" },
            { "L", "Res_ArmedPoliceSoldierCertificate" },
            { "M", "Res_SocialGroups" },
            { "N", "Res_TemporaryIDCard" },
            { "P", "Res_NationalOrganizationCode" },
            { "Q", "Res_OverseasCustomerNumber" },
            { "R", "Res_OverseasIDCard" },
            { "S", "Res_IDCardOfHongKongMacaoAndTaiwan" }
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string id = value as string;
            // A null value, a non-string value such as a boxed char, and a string absent from the
            // map all take the fallback branch. For example, "J" resolves Res_NationalPassport,
            // while "JJ" resolves Res_UnknownTypeOfCertificate.
            if (id != null && _IDTypeMap.ContainsKey(id))
            {
                return ResourcesHelper.GetResource(_IDTypeMap[id]);
            }
            else
            {
                return ResourcesHelper.GetResource("Res_UnknownTypeOfCertificate");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
