/// <summary>
/// Windows certificate trust error codes, as the (int) problem code that certificate policies
/// receive, so that Enum.IsDefined((long)problem) matches them.
/// </summary>
public enum CertificateProblem : long
{
	CertEXPIRED = unchecked((int)0x800B0101),
	CertVALIDITYPERIODNESTING = unchecked((int)0x800B0102),
	CertROLE = unchecked((int)0x800B0103),
	CertPATHLENCONST = unchecked((int)0x800B0104),
	CertCRITICAL = unchecked((int)0x800B0105),
	CertPURPOSE = unchecked((int)0x800B0106),
	CertISSUERCHAINING = unchecked((int)0x800B0107),
	CertMALFORMED = unchecked((int)0x800B0108),
	CertUNTRUSTEDROOT = unchecked((int)0x800B0109),
	CertCHAINING = unchecked((int)0x800B010A),
	CertREVOKED = unchecked((int)0x800B010C),
	CertUNTRUSTEDTESTROOT = unchecked((int)0x800B010D),
	CertREVOCATION_FAILURE = unchecked((int)0x800B010E),
	CertCN_NO_MATCH = unchecked((int)0x800B010F),
	CertWRONG_USAGE = unchecked((int)0x800B0110),
	CertUNTRUSTEDCA = unchecked((int)0x800B0112)
}
