namespace LordeVan.Utilities.CDynePAVService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="pav3.cdyne.com")]
    public class MailingIndustryInfo {
        
        private string cSKeyField;
        
        private string carrierRouteField;
        
        private string checkDigitField;
        
        private bool defaultFlagField;
        
        private bool defaultFlagFieldSpecified;
        
        private string deliveryPointField;
        
        private string dpvConfirmationIndicatorField;
        
        private string dpvCrmaIndicatorField;
        
        private string dpvFootnote1Field;
        
        private string dpvFootnote2Field;
        
        private string dpvFootnote3Field;
        
        private string dpvNoStatIndicatorField;
        
        private string dpvVacantIndicatorField;
        
        private string eLOTAscDescField;
        
        private string eLOTSequenceNumberField;
        
        private bool ewsFlagField;
        
        private bool ewsFlagFieldSpecified;
        
        private string lACSFlagField;
        
        private string lACSIndicatorField;
        
        private string lACSReturnCodeField;
        
        private string recordTypeCodeField;
        
        private string suiteLinkReturnCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CSKey {
            get {
                return this.cSKeyField;
            }
            set {
                this.cSKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CarrierRoute {
            get {
                return this.carrierRouteField;
            }
            set {
                this.carrierRouteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CheckDigit {
            get {
                return this.checkDigitField;
            }
            set {
                this.checkDigitField = value;
            }
        }
        
        public bool DefaultFlag {
            get {
                return this.defaultFlagField;
            }
            set {
                this.defaultFlagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultFlagSpecified {
            get {
                return this.defaultFlagFieldSpecified;
            }
            set {
                this.defaultFlagFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DeliveryPoint {
            get {
                return this.deliveryPointField;
            }
            set {
                this.deliveryPointField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DpvConfirmationIndicator {
            get {
                return this.dpvConfirmationIndicatorField;
            }
            set {
                this.dpvConfirmationIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DpvCrmaIndicator {
            get {
                return this.dpvCrmaIndicatorField;
            }
            set {
                this.dpvCrmaIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DpvFootnote1 {
            get {
                return this.dpvFootnote1Field;
            }
            set {
                this.dpvFootnote1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DpvFootnote2 {
            get {
                return this.dpvFootnote2Field;
            }
            set {
                this.dpvFootnote2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DpvFootnote3 {
            get {
                return this.dpvFootnote3Field;
            }
            set {
                this.dpvFootnote3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DpvNoStatIndicator {
            get {
                return this.dpvNoStatIndicatorField;
            }
            set {
                this.dpvNoStatIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DpvVacantIndicator {
            get {
                return this.dpvVacantIndicatorField;
            }
            set {
                this.dpvVacantIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ELOTAscDesc {
            get {
                return this.eLOTAscDescField;
            }
            set {
                this.eLOTAscDescField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ELOTSequenceNumber {
            get {
                return this.eLOTSequenceNumberField;
            }
            set {
                this.eLOTSequenceNumberField = value;
            }
        }
        
        public bool EwsFlag {
            get {
                return this.ewsFlagField;
            }
            set {
                this.ewsFlagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EwsFlagSpecified {
            get {
                return this.ewsFlagFieldSpecified;
            }
            set {
                this.ewsFlagFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LACSFlag {
            get {
                return this.lACSFlagField;
            }
            set {
                this.lACSFlagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LACSIndicator {
            get {
                return this.lACSIndicatorField;
            }
            set {
                this.lACSIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LACSReturnCode {
            get {
                return this.lACSReturnCodeField;
            }
            set {
                this.lACSReturnCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string RecordTypeCode {
            get {
                return this.recordTypeCodeField;
            }
            set {
                this.recordTypeCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SuiteLinkReturnCode {
            get {
                return this.suiteLinkReturnCodeField;
            }
            set {
                this.suiteLinkReturnCodeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="pav3.cdyne.com")]
    public class LegislativeInfo {
        
        private string congressionalDistrictNumberField;
        
        private string stateLegislativeLowerField;
        
        private string stateLegislativeUpperField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CongressionalDistrictNumber {
            get {
                return this.congressionalDistrictNumberField;
            }
            set {
                this.congressionalDistrictNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StateLegislativeLower {
            get {
                return this.stateLegislativeLowerField;
            }
            set {
                this.stateLegislativeLowerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StateLegislativeUpper {
            get {
                return this.stateLegislativeUpperField;
            }
            set {
                this.stateLegislativeUpperField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="pav3.cdyne.com")]
    public class GeoLocationInfo {
        
        private string areaCodeField;
        
        private string avgLatitudeField;
        
        private string avgLongitudeField;
        
        private string fromLatitudeField;
        
        private string fromLongitudeField;
        
        private bool hasDaylightSavingsField;
        
        private bool hasDaylightSavingsFieldSpecified;
        
        private string timeZoneField;
        
        private string toLatitudeField;
        
        private string toLongitudeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AreaCode {
            get {
                return this.areaCodeField;
            }
            set {
                this.areaCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AvgLatitude {
            get {
                return this.avgLatitudeField;
            }
            set {
                this.avgLatitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AvgLongitude {
            get {
                return this.avgLongitudeField;
            }
            set {
                this.avgLongitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string FromLatitude {
            get {
                return this.fromLatitudeField;
            }
            set {
                this.fromLatitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string FromLongitude {
            get {
                return this.fromLongitudeField;
            }
            set {
                this.fromLongitudeField = value;
            }
        }
        
        public bool HasDaylightSavings {
            get {
                return this.hasDaylightSavingsField;
            }
            set {
                this.hasDaylightSavingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasDaylightSavingsSpecified {
            get {
                return this.hasDaylightSavingsFieldSpecified;
            }
            set {
                this.hasDaylightSavingsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string TimeZone {
            get {
                return this.timeZoneField;
            }
            set {
                this.timeZoneField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ToLatitude {
            get {
                return this.toLatitudeField;
            }
            set {
                this.toLatitudeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ToLongitude {
            get {
                return this.toLongitudeField;
            }
            set {
                this.toLongitudeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="pav3.cdyne.com")]
    public class CensusInfo {
        
        private string cMSAField;
        
        private string censusBlockNumberField;
        
        private string censusTractNumberField;
        
        private string fIPSField;
        
        private string maField;
        
        private string mSAField;
        
        private string pMSAField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CMSA {
            get {
                return this.cMSAField;
            }
            set {
                this.cMSAField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CensusBlockNumber {
            get {
                return this.censusBlockNumberField;
            }
            set {
                this.censusBlockNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CensusTractNumber {
            get {
                return this.censusTractNumberField;
            }
            set {
                this.censusTractNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string FIPS {
            get {
                return this.fIPSField;
            }
            set {
                this.fIPSField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string MA {
            get {
                return this.maField;
            }
            set {
                this.maField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string MSA {
            get {
                return this.mSAField;
            }
            set {
                this.mSAField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PMSA {
            get {
                return this.pMSAField;
            }
            set {
                this.pMSAField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="pav3.cdyne.com")]
    public class PavResponse {
        
        private CensusInfo censusInfoField;
        
        private string cityNameField;
        
        private string countryField;
        
        private string countyField;
        
        private string countyNumField;
        
        private string financeNumberField;
        
        private string firmOrRecipientField;
        
        private GeoLocationInfo geoLocationInfoField;
        
        private string intelligentMailBarcodeKeyField;
        
        private LegislativeInfo legislativeInfoField;
        
        private MailingIndustryInfo mailingIndustryInfoField;
        
        private AddressInfo[] multipleMatchesField;
        
        private string pMBDesignatorField;
        
        private string pMBNumberField;
        
        private string postDirectionalField;
        
        private string postnetBarcodeField;
        
        private string preDirectionalField;
        
        private string preferredCityNameField;
        
        private string primaryField;
        
        private string primaryDeliveryLineField;
        
        private string primaryEOField;
        
        private string primaryHighField;
        
        private string primaryLowField;
        
        private string residentialDeliveryIndicatorField;
        
        private int returnCodeField;
        
        private bool returnCodeFieldSpecified;
        
        private string secondaryField;
        
        private string secondaryAbbreviationField;
        
        private string secondaryDeliveryLineField;
        
        private string secondaryEOField;
        
        private string secondaryHighField;
        
        private string secondaryLowField;
        
        private string stateAbbreviationField;
        
        private string streetNameField;
        
        private string suffixField;
        
        private string urbanizationField;
        
        private string zipCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public CensusInfo CensusInfo {
            get {
                return this.censusInfoField;
            }
            set {
                this.censusInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CityName {
            get {
                return this.cityNameField;
            }
            set {
                this.cityNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string County {
            get {
                return this.countyField;
            }
            set {
                this.countyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CountyNum {
            get {
                return this.countyNumField;
            }
            set {
                this.countyNumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string FinanceNumber {
            get {
                return this.financeNumberField;
            }
            set {
                this.financeNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string FirmOrRecipient {
            get {
                return this.firmOrRecipientField;
            }
            set {
                this.firmOrRecipientField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public GeoLocationInfo GeoLocationInfo {
            get {
                return this.geoLocationInfoField;
            }
            set {
                this.geoLocationInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string IntelligentMailBarcodeKey {
            get {
                return this.intelligentMailBarcodeKeyField;
            }
            set {
                this.intelligentMailBarcodeKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public LegislativeInfo LegislativeInfo {
            get {
                return this.legislativeInfoField;
            }
            set {
                this.legislativeInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public MailingIndustryInfo MailingIndustryInfo {
            get {
                return this.mailingIndustryInfoField;
            }
            set {
                this.mailingIndustryInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public AddressInfo[] MultipleMatches {
            get {
                return this.multipleMatchesField;
            }
            set {
                this.multipleMatchesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PMBDesignator {
            get {
                return this.pMBDesignatorField;
            }
            set {
                this.pMBDesignatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PMBNumber {
            get {
                return this.pMBNumberField;
            }
            set {
                this.pMBNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PostDirectional {
            get {
                return this.postDirectionalField;
            }
            set {
                this.postDirectionalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PostnetBarcode {
            get {
                return this.postnetBarcodeField;
            }
            set {
                this.postnetBarcodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PreDirectional {
            get {
                return this.preDirectionalField;
            }
            set {
                this.preDirectionalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PreferredCityName {
            get {
                return this.preferredCityNameField;
            }
            set {
                this.preferredCityNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Primary {
            get {
                return this.primaryField;
            }
            set {
                this.primaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PrimaryDeliveryLine {
            get {
                return this.primaryDeliveryLineField;
            }
            set {
                this.primaryDeliveryLineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PrimaryEO {
            get {
                return this.primaryEOField;
            }
            set {
                this.primaryEOField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PrimaryHigh {
            get {
                return this.primaryHighField;
            }
            set {
                this.primaryHighField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PrimaryLow {
            get {
                return this.primaryLowField;
            }
            set {
                this.primaryLowField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ResidentialDeliveryIndicator {
            get {
                return this.residentialDeliveryIndicatorField;
            }
            set {
                this.residentialDeliveryIndicatorField = value;
            }
        }
        
        public int ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnCodeSpecified {
            get {
                return this.returnCodeFieldSpecified;
            }
            set {
                this.returnCodeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Secondary {
            get {
                return this.secondaryField;
            }
            set {
                this.secondaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SecondaryAbbreviation {
            get {
                return this.secondaryAbbreviationField;
            }
            set {
                this.secondaryAbbreviationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SecondaryDeliveryLine {
            get {
                return this.secondaryDeliveryLineField;
            }
            set {
                this.secondaryDeliveryLineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SecondaryEO {
            get {
                return this.secondaryEOField;
            }
            set {
                this.secondaryEOField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SecondaryHigh {
            get {
                return this.secondaryHighField;
            }
            set {
                this.secondaryHighField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SecondaryLow {
            get {
                return this.secondaryLowField;
            }
            set {
                this.secondaryLowField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StateAbbreviation {
            get {
                return this.stateAbbreviationField;
            }
            set {
                this.stateAbbreviationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StreetName {
            get {
                return this.streetNameField;
            }
            set {
                this.streetNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Suffix {
            get {
                return this.suffixField;
            }
            set {
                this.suffixField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Urbanization {
            get {
                return this.urbanizationField;
            }
            set {
                this.urbanizationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ZipCode {
            get {
                return this.zipCodeField;
            }
            set {
                this.zipCodeField = value;
            }
        }
    }
}
