/*
 * Picks a random destination name for an aircraft. The airline key selects one hard-coded switch
 * case, which fills a list that is new on every call. When MainVars.showAirports is on, a set of
 * fixed names is appended, filtered by acfType and by MainVars.CurrentAirport so that the name
 * paired with the current index is left out. One entry is then drawn uniformly with Unity's
 * Random.Range, and "---" is returned only when nothing was added. The result depends on the two
 * arguments, those two MainVars values and Unity's shared random state, so repeated calls with
 * equal arguments can return different names.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Static, so callers reach GetAirport through the type itself, with no instance to create or keep
/// between calls.
/// </summary>
static public class Destinations
{


    private static Dictionary<string,int> airportIndex;
  /// <summary>
  /// Returns one name chosen with equal weight from the candidates built in this call; airline only
  /// selects the switch case and acfType only filters the appended fixed names. Example: airline
  /// "ETH" with showAirports off gives a two-entry list, so "ADDIS ABABA" and "DIRE DAWA" each come
  /// back with probability 1/2. A key with no case and showAirports off leaves the list empty, so
  /// the "---" default is returned.
  /// </summary>
  public static string GetAirport(int acfType,string airline)
    {
        // A new list is built per call, so candidates from an earlier airline never carry into
        // this draw, and nothing outside the method can see or change it.
        List<string> list = new List<string>();
        // This fallback survives only when the list ends up empty; otherwise the draw near the end
        // overwrites it.
        string destination = "---";
         
        list.Clear();
        // A C# string switch matches exactly and is case-sensitive, so "aal" or " AAL" matches no
        // label. With no default label, a null or unknown airline skips every case and leaves the
        // list empty, which the check after the switch reports. Labels must be unique to compile,
        // so at most one case runs per call, and each case only appends.
        switch (airline)
        {
        // Single entry, so with showAirports off this key always yields "LOCAL". With the flag on,
        // LOCAL competes equally with each appended name, for example 1 chance in 7 when six names
        // are added.
        case "HHH":
            list.Add("LOCAL");
            break;
        // Seven entries; QFA and VOZ build the same seven in the same order, so those three keys
        // draw from identical pools.
        case "AAA":
            list.Add("SYDNEY");
            list.Add("DARWIN");
            list.Add("BRISBANE");
            list.Add("ADELAIDE");
            list.Add("HOBART");
            list.Add("MELBOURNE");
            list.Add("AUCKLAND");
            break;
        // Thirteen entries. The exact block is repeated for AKA, AWE, COA, DAL, EGF, FFT, JBU,
        // MDW, NKS, NWA, SWA, UAL, USR, VRD, VIR, WJA, ABX, FDX, GTI, PAC, UPS, BSK and TCA, and
        // it also forms the tail of ABD. Changing this pool therefore means editing each copy
        // separately. With showAirports off, each name here has a 1/13 chance.
        case "AAL":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Five entries, shared exactly with KAL; with showAirports off each one comes up with
        // probability 1/5.
        case "AAR":
            list.Add("SEOUL");
            list.Add("BUSAN");
            list.Add("CHEONGJU");
            list.Add("DAEGU");
            list.Add("JEJU");
            break;
        // Four entries, identical to SVA's.
        case "ABY":
            list.Add("ABU DHABI");
            list.Add("DAMMAM");
            list.Add("JEDDAH");
            list.Add("RIYADH");
            break;
        // Eighteen entries, repeated unchanged under SWG and TSC. "LONDON" here is the same string
        // as in BAW's list, so the returned name alone can't tell which case produced it.
        case "ACA":
            list.Add("ABBOTSFORD");
            list.Add("CALGARY");
            list.Add("EDMONTON");
            list.Add("HALIFAX");
            list.Add("HAMILTON");
            list.Add("KELOWNA");
            list.Add("LONDON");
            list.Add("MONTREAL");
            list.Add("OTTAWA");
            list.Add("QUEBEC");
            list.Add("REGINA");
            list.Add("SASKATOON");
            list.Add("ST JOHNS");
            list.Add("TORONTO");
            list.Add("VANCOUVER");
            list.Add("VICTORIA");
            list.Add("WHITEHORSE");
            list.Add("WINNIPEG");
            break;
        // Seven entries, repeated for ANE, IBE, JKK and VLG.
        case "AEA":
            list.Add("ALICANTE");
            list.Add("BARCELONA");
            list.Add("BILBAO");
            list.Add("IBIZA");
            list.Add("MALLORCA");
            list.Add("SEVILLA");
            list.Add("MADRID");
            break;
        // Six entries. NOA has these six plus "MYKONOS", so with showAirports off each name here
        // is 1/6 likely under AEE but only 1/7 under NOA.
        case "AEE":
            list.Add("ATHENS");
            list.Add("CHANIA");
            list.Add("CORFU");
            list.Add("HERAKLION");
            list.Add("KALAMATA");
            list.Add("RHODES");
            break;
        // Seven entries, also built by LLM, SDM, SBI, SVR, SYL, TSO and UTT.
        case "AFL":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // Six entries, copied under KTK and REU. FWI adds only "PARIS", so that key always returns
        // it when showAirports is off.
        case "AFR":
            list.Add("PARIS");
            list.Add("NANTES");
            list.Add("TOLOUSE");
            list.Add("NICE");
            list.Add("LYON");
            list.Add("MARSEILLES");
            break;
        // Twelve entries, identical under IGO, JAI and JLL. GFA reuses six of these names after
        // "BAHRAIN" and "CAIRO".
        case "AIC":
            list.Add("DELHI");
            list.Add("MUMBAI");
            list.Add("AHMEDABAD");
            list.Add("GOA");
            list.Add("BANGALORE");
            list.Add("MANGALORE");
            list.Add("KOCHI");
            list.Add("KOZHIKODE");
            list.Add("IMPHAL");
            list.Add("JAIPUR");
            list.Add("CHENNAI");
            list.Add("NEPAL");
            break;
        // Six entries, the same as AMX and VOI.
        case "AIJ":
            list.Add("MEXICO CITY");
            list.Add("AGUASCALIENTES");
            list.Add("LORETO");
            list.Add("TIJUANA");
            list.Add("MONTERREY");
            list.Add("HEMOSILLO");
            break;
        // Same thirteen names as AAL, in the same order.
        case "AKA":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // One entry, as for EAI, so with showAirports off both keys always give "COLOMBO".
        case "ALK":
            list.Add("COLOMBO");
            break;
        // Identical to AIJ's six; a change to one of AIJ, AMX or VOI has to be made in each.
        case "AMX":
            list.Add("MEXICO CITY");
            list.Add("AGUASCALIENTES");
            list.Add("LORETO");
            list.Add("TIJUANA");
            list.Add("MONTERREY");
            list.Add("HEMOSILLO");
            break;
        // Four entries, matching JAL and WAJ.
        case "ANA":
            list.Add("OSAKA");
            list.Add("TOKYO");
            list.Add("NAGOYA");
            list.Add("HIROSHIMA");
            break;
        case "ANE":
            list.Add("ALICANTE");
            list.Add("BARCELONA");
            list.Add("BILBAO");
            list.Add("IBIZA");
            list.Add("MALLORCA");
            list.Add("SEVILLA");
            list.Add("MADRID");
            break;
        // Nine entries: the seven names AAA uses plus CHRISTCHURCH and WELLINGTON. Position in the
        // list doesn't change the odds, since every index is equally likely, so the reordering
        // against AAA has no effect on the draw.
        case "ANZ":
            list.Add("AUCKLAND");
            list.Add("CHRISTCHURCH");
            list.Add("WELLINGTON");
            list.Add("SYDNEY");
            list.Add("DARWIN");
            list.Add("BRISBANE");
            list.Add("ADELAIDE");
            list.Add("HOBART");
            list.Add("MELBOURNE");
            break;
        // Eight entries used by this key only; each is 1/8 likely with showAirports off.
        case "ARG":
            list.Add("BUENOS AIRES");
            list.Add("CORDOBA");
            list.Add("CATAMARCA");
            list.Add("IGUAZU");
            list.Add("MENDOZA");
            list.Add("BARILOCHE");
            list.Add("RIO GALLEGOS");
            list.Add("USHUAIA");
            break;
        // Five entries, the same as TAY.
        case "AUA":
            list.Add("VIENNA");
            list.Add("BAKU");
            list.Add("MANAMA");
            list.Add("MINSK");
            list.Add("BRUSSELS");
            break;
        // Ten entries, repeated for PIA.
        case "AUI":
            list.Add("GWADAR");
            list.Add("QUETTA");
            list.Add("TURBAT");
            list.Add("ISLAMABAD");
            list.Add("PESHAWAR");
            list.Add("FAISALABAD");
            list.Add("LAHORE");
            list.Add("MULTAN");
            list.Add("SIALKOT");
            list.Add("KARACHI");
            break;
        // Ten entries, used by this key only. With showAirports on and six fixed names appended,
        // each name has a 1/16 chance.
        case "AUT":
            list.Add("CHERNIVTSI");
            list.Add("DONETSK");
            list.Add("DNIPROPETROVSK");
            list.Add("KIEV");
            list.Add("KHARKIV");
            list.Add("LVIV");
            list.Add("ODESSA");
            list.Add("SIMFEROPOL");
            list.Add("VINNYTSIA");
            list.Add("ZAPORIZHIA");
            break;
        // Nineteen entries: TAI's ten followed by the nine that AZU, GLO and TAM use. With
        // showAirports off, the first ten together come up 10 times in 19.
        case "AVA":
            list.Add("LA PAZ");
            list.Add("BARRANQUILLA");
            list.Add("BOGOTA");
            list.Add("SAN ANDRES");
            list.Add("ARMENIA");
            list.Add("BUCARAMANGA");
            list.Add("CALI");
            list.Add("GUAYAQUIL");
            list.Add("QUITO");
            list.Add("CARACAS");
            list.Add("CURITIBA");
            list.Add("RIO DE JANEIRO");
            list.Add("BRASILIA");
            list.Add("SAO PAULO");
            list.Add("SALVADOR");
            list.Add("PORTO ALEGRE");
            list.Add("CAMPINAS");
            list.Add("BELO HORIZONTE");
            list.Add("FORTALEZA");
            break;
        // Another copy of the thirteen-name pool.
        case "AWE":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Nineteen entries, repeated under CAL, CCA, CES and CSN; each is 1/19 likely with
        // showAirports off.
        case "AXM":
            list.Add("BEIJING");
            list.Add("CHANGSHA");
            list.Add("CHENGDU");
            list.Add("CHONGQING");
            list.Add("GUANGZHOU");
            list.Add("GUILIN");
            list.Add("HAIKOU");
            list.Add("HANGZHOU");
            list.Add("KUNMING");
            list.Add("NANNING");
            list.Add("NINGBO");
            list.Add("SHANGHAI");
            list.Add("SHANTOU");
            list.Add("SHENYANG");
            list.Add("SHENZHEN");
            list.Add("TANJIN");
            list.Add("XIAMEN");
            list.Add("WENZHOU");
            list.Add("WUHAN");
            break;
        // Ten entries, repeated under BPA and CLX. DLA has the same ten plus "VERONA", and ABD
        // embeds these ten as its second block.
        case "AZA":
            list.Add("BERGAMO");
            list.Add("BOLOGNA");
            list.Add("LAMEZIA");
            list.Add("NAPLES");
            list.Add("PERUGIA");
            list.Add("PISA");
            list.Add("RIMINI");
            list.Add("ROME");
            list.Add("TURIN");
            list.Add("TRIESTE");
            break;
        // Nine entries, the same as GLO and TAM. VRG keeps only the middle five of them.
        case "AZU":
            list.Add("CURITIBA");
            list.Add("RIO DE JANEIRO");
            list.Add("BRASILIA");
            list.Add("SAO PAULO");
            list.Add("SALVADOR");
            list.Add("PORTO ALEGRE");
            list.Add("CAMPINAS");
            list.Add("BELO HORIZONTE");
            list.Add("FORTALEZA");
            break;
        // Eight entries, repeated under BEE, EZY, TCX and TOM.
        case "BAW":
            list.Add("BELFAST");
            list.Add("BLACKPOOL");
            list.Add("EXETER");
            list.Add("GLASGOW");
            list.Add("LEEDS");
            list.Add("LONDON");
            list.Add("NORWICH");
            list.Add("LIVERPOOL");
            break;
        // Copy of BAW's eight.
        case "BEE":
            list.Add("BELFAST");
            list.Add("BLACKPOOL");
            list.Add("EXETER");
            list.Add("GLASGOW");
            list.Add("LEEDS");
            list.Add("LONDON");
            list.Add("NORWICH");
            list.Add("LIVERPOOL");
            break;
        // Ten entries, repeated for CFG, DLH, GMI, TUI and DHL, and embedded in ABD as its third
        // block.
        case "BER":
            list.Add("BERLIN");
            list.Add("BONN");
            list.Add("DRESDEN");
            list.Add("DUSSELDORF");
            list.Add("FRANKFURT");
            list.Add("HAMBURG");
            list.Add("HANOVER");
            list.Add("LEIPZIG");
            list.Add("MUNICH");
            list.Add("NUREMBERG");
            break;
        // Five entries, the same as MSR.
        case "BMA":
            list.Add("CAIRO");
            list.Add("HURGHADA");
            list.Add("LUXOR");
            list.Add("SHAM EL-SHEIKH");
            list.Add("SOHAG");
            break;
        // Five entries; "TRINIDAD" is also in BWA's list, with the same string.
        case "BOV":
            list.Add("LA PAZ");
            list.Add("COCHABAMBA");
            list.Add("SANTA CRUZ");
            list.Add("TRINIDAD");
            list.Add("TARIJA");
            break;
        // Copy of AZA's ten.
        case "BPA":
            list.Add("BERGAMO");
            list.Add("BOLOGNA");
            list.Add("LAMEZIA");
            list.Add("NAPLES");
            list.Add("PERUGIA");
            list.Add("PISA");
            list.Add("RIMINI");
            list.Add("ROME");
            list.Add("TURIN");
            list.Add("TRIESTE");
            break;
        // Five entries specific to this key.
        case "BWA":
            list.Add("TRINIDAD");
            list.Add("KINGSTON");
            list.Add("GEORGETOWN");
            list.Add("HAVANA");
            list.Add("TORONTO");
            break;
        // Copy of AXM's nineteen.
        case "CAL":
            list.Add("BEIJING");
            list.Add("CHANGSHA");
            list.Add("CHENGDU");
            list.Add("CHONGQING");
            list.Add("GUANGZHOU");
            list.Add("GUILIN");
            list.Add("HAIKOU");
            list.Add("HANGZHOU");
            list.Add("KUNMING");
            list.Add("NANNING");
            list.Add("NINGBO");
            list.Add("SHANGHAI");
            list.Add("SHANTOU");
            list.Add("SHENYANG");
            list.Add("SHENZHEN");
            list.Add("TANJIN");
            list.Add("XIAMEN");
            list.Add("WENZHOU");
            list.Add("WUHAN");
            break;
        // Again AXM's nineteen, unchanged.
        case "CCA":
            list.Add("BEIJING");
            list.Add("CHANGSHA");
            list.Add("CHENGDU");
            list.Add("CHONGQING");
            list.Add("GUANGZHOU");
            list.Add("GUILIN");
            list.Add("HAIKOU");
            list.Add("HANGZHOU");
            list.Add("KUNMING");
            list.Add("NANNING");
            list.Add("NINGBO");
            list.Add("SHANGHAI");
            list.Add("SHANTOU");
            list.Add("SHENYANG");
            list.Add("SHENZHEN");
            list.Add("TANJIN");
            list.Add("XIAMEN");
            list.Add("WENZHOU");
            list.Add("WUHAN");
            break;
        // Nine entries, identical to PAL's.
        case "CEB":
            list.Add("BACOLOD");
            list.Add("DAVAO");
            list.Add("KALIBO");
            list.Add("LAOAG");
            list.Add("MANILA");
            list.Add("ZAMBOANGA");
            list.Add("ANGELES");
            list.Add("CEBU");
            list.Add("ILOILO");
            break;
        // AXM's nineteen once more.
        case "CES":
            list.Add("BEIJING");
            list.Add("CHANGSHA");
            list.Add("CHENGDU");
            list.Add("CHONGQING");
            list.Add("GUANGZHOU");
            list.Add("GUILIN");
            list.Add("HAIKOU");
            list.Add("HANGZHOU");
            list.Add("KUNMING");
            list.Add("NANNING");
            list.Add("NINGBO");
            list.Add("SHANGHAI");
            list.Add("SHANTOU");
            list.Add("SHENYANG");
            list.Add("SHENZHEN");
            list.Add("TANJIN");
            list.Add("XIAMEN");
            list.Add("WENZHOU");
            list.Add("WUHAN");
            break;
        // Same ten names as BER.
        case "CFG":
            list.Add("BERLIN");
            list.Add("BONN");
            list.Add("DRESDEN");
            list.Add("DUSSELDORF");
            list.Add("FRANKFURT");
            list.Add("HAMBURG");
            list.Add("HANOVER");
            list.Add("LEIPZIG");
            list.Add("MUNICH");
            list.Add("NUREMBERG");
            break;
        // Two entries, each 1/2 likely when showAirports is off.
        case "CMP":
            list.Add("DAVID");
            list.Add("PANAMA CITY");
            break;
        // Thirteen-name pool, as for AAL.
        case "COA":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Single entry, so with showAirports off this key always returns "HONG KONG".
        case "CPA":
            list.Add("HONG KONG");
            break;
        // Last of the five keys sharing AXM's nineteen names.
        case "CSN":
            list.Add("BEIJING");
            list.Add("CHANGSHA");
            list.Add("CHENGDU");
            list.Add("CHONGQING");
            list.Add("GUANGZHOU");
            list.Add("GUILIN");
            list.Add("HAIKOU");
            list.Add("HANGZHOU");
            list.Add("KUNMING");
            list.Add("NANNING");
            list.Add("NINGBO");
            list.Add("SHANGHAI");
            list.Add("SHANTOU");
            list.Add("SHENYANG");
            list.Add("SHENZHEN");
            list.Add("TANJIN");
            list.Add("XIAMEN");
            list.Add("WENZHOU");
            list.Add("WUHAN");
            break;
        // Twelve entries, identical to GIA's.
        case "CTV":
            list.Add("JAKARTA");
            list.Add("BALI");
            list.Add("BANDA ACEH");
            list.Add("BANDUNG");
            list.Add("MAKASSAR");
            list.Add("MEDAN");
            list.Add("PADANG");
            list.Add("PALEMBANG");
            list.Add("SAMARINDA");
            list.Add("SURABAYA");
            list.Add("SURAKARTA");
            list.Add("TARAKAN");
            break;
        // Four entries, used by this key only.
        case "DAH":
            list.Add("CONSTANTINE");
            list.Add("CHLEF");
            list.Add("ORAN");
            list.Add("ALGIERS");
            break;
        // Thirteen-name pool, as for AAL.
        case "DAL":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // AZA's ten plus "VERONA", giving eleven entries, each 1/11 likely with showAirports off.
        case "DLA":
            list.Add("BERGAMO");
            list.Add("BOLOGNA");
            list.Add("LAMEZIA");
            list.Add("NAPLES");
            list.Add("PERUGIA");
            list.Add("PISA");
            list.Add("RIMINI");
            list.Add("ROME");
            list.Add("TURIN");
            list.Add("TRIESTE");
            list.Add("VERONA");
            break;
        // Same ten as BER.
        case "DLH":
            list.Add("BERLIN");
            list.Add("BONN");
            list.Add("DRESDEN");
            list.Add("DUSSELDORF");
            list.Add("FRANKFURT");
            list.Add("HAMBURG");
            list.Add("HANOVER");
            list.Add("LEIPZIG");
            list.Add("MUNICH");
            list.Add("NUREMBERG");
            break;
        // Seven entries, used by this key only.
        case "DTA":
            list.Add("BENGUELA");
            list.Add("CABINDA");
            list.Add("CATUMBELA");
            list.Add("DUNDO");
            list.Add("LUANDA");
            list.Add("NAMIBE");
            list.Add("SOYO");
            break;
        // Same single "COLOMBO" as ALK.
        case "EAI":
            list.Add("COLOMBO");
            break;
        // Thirteen-name pool, as for AAL.
        case "EGF":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Six entries, identical to RYR's.
        case "EIN":
            list.Add("CORK");
            list.Add("DONEGAL");
            list.Add("DUBLIN");
            list.Add("KERRY");
            list.Add("KNOCK");
            list.Add("SHANNON");
            break;
        // Two entries, each 1/2 likely with showAirports off.
        case "ELY":
            list.Add("ELIAT");
            list.Add("TEL AVIV");
            break;
        // Three entries, the same as UAE's.
        case "ETD":
            list.Add("ABU DHABI");
            list.Add("DUBAI");
            list.Add("SHARJAH");
            break;
        case "ETH":
            list.Add("ADDIS ABABA");
            list.Add("DIRE DAWA");
            break;
        // Three entries, used by this key only.
        case "EVA":
            list.Add("TAIPEI");
            list.Add("TAICHUNG");
            list.Add("KAOHSIUNG");
            break;
        // BAW's eight again.
        case "EZY":
            list.Add("BELFAST");
            list.Add("BLACKPOOL");
            list.Add("EXETER");
            list.Add("GLASGOW");
            list.Add("LEEDS");
            list.Add("LONDON");
            list.Add("NORWICH");
            list.Add("LIVERPOOL");
            break;
        // Thirteen-name pool, as for AAL.
        case "FFT":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Seven entries, used by this key only.
        case "FIN":
            list.Add("HELSINKI");
            list.Add("JOENSUU");
            list.Add("KUOPIO");
            list.Add("IVALO");
            list.Add("OULU");
            list.Add("ROVANIEMI");
            list.Add("VAASA");
            break;
        // Two entries.
        case "FJY":
            list.Add("NADI");
            list.Add("SUVA");
            break;
        // One entry, which also heads AFR's list; with showAirports off this key always returns
        // "PARIS".
        case "FWI":
            list.Add("PARIS");
            break;
        // Eight entries: "BAHRAIN" and "CAIRO" followed by six names from AIC's list.
        case "GFA":
            list.Add("BAHRAIN");
            list.Add("CAIRO");
            list.Add("DELHI");
            list.Add("MUMBAI");
            list.Add("AHMEDABAD");
            list.Add("GOA");
            list.Add("KOCHI");
            list.Add("JAIPUR");
            break;
        // CTV's twelve, copied unchanged.
        case "GIA":
            list.Add("JAKARTA");
            list.Add("BALI");
            list.Add("BANDA ACEH");
            list.Add("BANDUNG");
            list.Add("MAKASSAR");
            list.Add("MEDAN");
            list.Add("PADANG");
            list.Add("PALEMBANG");
            list.Add("SAMARINDA");
            list.Add("SURABAYA");
            list.Add("SURAKARTA");
            list.Add("TARAKAN");
            break;
        // Same nine as AZU.
        case "GLO":
            list.Add("CURITIBA");
            list.Add("RIO DE JANEIRO");
            list.Add("BRASILIA");
            list.Add("SAO PAULO");
            list.Add("SALVADOR");
            list.Add("PORTO ALEGRE");
            list.Add("CAMPINAS");
            list.Add("BELO HORIZONTE");
            list.Add("FORTALEZA");
            break;
        // BER's ten again.
        case "GMI":
            list.Add("BERLIN");
            list.Add("BONN");
            list.Add("DRESDEN");
            list.Add("DUSSELDORF");
            list.Add("FRANKFURT");
            list.Add("HAMBURG");
            list.Add("HANOVER");
            list.Add("LEIPZIG");
            list.Add("MUNICH");
            list.Add("NUREMBERG");
            break;
        // Six entries. Five come from AAL's thirteen, and "HONOLULU" appears only here.
        case "HAL":
            list.Add("MIAMI");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("HONOLULU");
            list.Add("SAN FRANCISCO");
            list.Add("LOS ANGELES");
            break;
        // Ten entries, used by this key only.
        case "HVN":
            list.Add("CAN THO");
            list.Add("DA NANG");
            list.Add("HAI PHONG");
            list.Add("HANOI");
            list.Add("HO CHI MINH");
            list.Add("PHU QUOC");
            list.Add("NHA TRANG");
            list.Add("DA LAT");
            list.Add("CHU LAI");
            list.Add("HUE");
            break;
        // Six entries; KAC's two are a subset of these.
        case "IAW":
            list.Add("BAGDAD");
            list.Add("BASRA");
            list.Add("ERBIL");
            list.Add("MOSUL");
            list.Add("NAJAF");
            list.Add("SULAYMANIYAH");
            break;
        // AEA's seven again.
        case "IBE":
            list.Add("ALICANTE");
            list.Add("BARCELONA");
            list.Add("BILBAO");
            list.Add("IBIZA");
            list.Add("MALLORCA");
            list.Add("SEVILLA");
            list.Add("MADRID");
            break;
        // Two entries.
        case "ICE":
            list.Add("AKUREYRI");
            list.Add("REYKJAVIK");
            break;
        // AIC's twelve again.
        case "IGO":
            list.Add("DELHI");
            list.Add("MUMBAI");
            list.Add("AHMEDABAD");
            list.Add("GOA");
            list.Add("BANGALORE");
            list.Add("MANGALORE");
            list.Add("KOCHI");
            list.Add("KOZHIKODE");
            list.Add("IMPHAL");
            list.Add("JAIPUR");
            list.Add("CHENNAI");
            list.Add("NEPAL");
            break;
        // Four entries; "BRUSSELS" is also in AUA's and TAY's lists.
        case "JAF":
            list.Add("ANTWERP");
            list.Add("BRUSSELS");
            list.Add("CHARLEROY");
            list.Add("BRUGES");
            break;
        // AIC's twelve again.
        case "JAI":
            list.Add("DELHI");
            list.Add("MUMBAI");
            list.Add("AHMEDABAD");
            list.Add("GOA");
            list.Add("BANGALORE");
            list.Add("MANGALORE");
            list.Add("KOCHI");
            list.Add("KOZHIKODE");
            list.Add("IMPHAL");
            list.Add("JAIPUR");
            list.Add("CHENNAI");
            list.Add("NEPAL");
            break;
        // Same four as ANA.
        case "JAL":
            list.Add("OSAKA");
            list.Add("TOKYO");
            list.Add("NAGOYA");
            list.Add("HIROSHIMA");
            break;
        // Thirteen-name pool, as for AAL.
        case "JBU":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // AEA's seven again.
        case "JKK":
            list.Add("ALICANTE");
            list.Add("BARCELONA");
            list.Add("BILBAO");
            list.Add("IBIZA");
            list.Add("MALLORCA");
            list.Add("SEVILLA");
            list.Add("MADRID");
            break;
        // Fourth copy of AIC's twelve.
        case "JLL":
            list.Add("DELHI");
            list.Add("MUMBAI");
            list.Add("AHMEDABAD");
            list.Add("GOA");
            list.Add("BANGALORE");
            list.Add("MANGALORE");
            list.Add("KOCHI");
            list.Add("KOZHIKODE");
            list.Add("IMPHAL");
            list.Add("JAIPUR");
            list.Add("CHENNAI");
            list.Add("NEPAL");
            break;
        // Two names, both also in IAW's six; each is 1/2 likely with showAirports off.
        case "KAC":
            list.Add("BAGDAD");
            list.Add("NAJAF");
            break;
        // Same five as AAR.
        case "KAL":
            list.Add("SEOUL");
            list.Add("BUSAN");
            list.Add("CHEONGJU");
            list.Add("DAEGU");
            list.Add("JEJU");
            break;
        // Three entries, shared with TRA and MPH and forming the first three of ABD.
        case "KLM":
            list.Add("AMSTERDAM");
            list.Add("KRALENDIJK");
            list.Add("ROTTERDAM");
            break;
        // Three entries, identical to ACP's.
        case "KQA":
            list.Add("NAIROBI");
            list.Add("MOMBASA");
            list.Add("ELDORET");
            break;
        // AFR's six again.
        case "KTK":
            list.Add("PARIS");
            list.Add("NANTES");
            list.Add("TOLOUSE");
            list.Add("NICE");
            list.Add("LYON");
            list.Add("MARSEILLES");
            break;
        // Seven entries, used by this key only.
        case "LAN":
            list.Add("SANTIAGO");
            list.Add("ANTOFAGASTA");
            list.Add("ARICA");
            list.Add("CALAMA");
            list.Add("CONCEPCION");
            list.Add("IQUIQUE");
            list.Add("PUNTA ARENAS");
            break;
        // AFL's seven again.
        case "LLM":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // Eight entries, identical to WZZ's.
        case "LOT":
            list.Add("BUDAPEST");
            list.Add("TALLIN");
            list.Add("GRONINGEN");
            list.Add("KATOWICE");
            list.Add("KRAKOW");
            list.Add("POZNAN");
            list.Add("RZESZOW");
            list.Add("WARSAW");
            break;
        case "LNI":
            list.Add("JAKARTA");
            list.Add("BALI");
            list.Add("BANDA ACEH");
            list.Add("BANDUNG");
            list.Add("MAKASSAR");
            list.Add("MEDAN");
            list.Add("PADANG");
            list.Add("PALEMBANG");
            list.Add("SAMARINDA");
            list.Add("SURABAYA");
            list.Add("SURAKARTA");
            list.Add("TARAKAN");
            list.Add("SURAKARTA");
            break;
        // Seven entries, used by this key only.
        case "MAS":
            list.Add("KUALA LUMPUR");
            list.Add("KOTA KINABALU");
            list.Add("JOHOR BAHRU");
            list.Add("KUCHING");
            list.Add("LANGKAWI");
            list.Add("MIRI");
            list.Add("PENANG");
            break;
        // Single entry, so with showAirports off the result is always "BEIRUT".
        case "MEA":
            list.Add("BEIRUT");
            break;
        // Thirteen-name pool, as for AAL.
        case "MDW":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // BMA's five again.
        case "MSR":
            list.Add("CAIRO");
            list.Add("HURGHADA");
            list.Add("LUXOR");
            list.Add("SHAM EL-SHEIKH");
            list.Add("SOHAG");
            break;
        // AEE's six plus "MYKONOS", so seven entries.
        case "NOA":
            list.Add("ATHENS");
            list.Add("CHANIA");
            list.Add("CORFU");
            list.Add("HERAKLION");
            list.Add("KALAMATA");
            list.Add("RHODES");
            list.Add("MYKONOS");
            break;
        // Thirteen-name pool, as for AAL.
        case "NKS":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Thirteen-name pool, as for AAL.
        case "NWA":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Two entries, identical to SWR's.
        case "OAW":
            list.Add("BERN");
            list.Add("ZURICH");
            break;
        // Four entries, used by this key only.
        case "OMA":
            list.Add("KHASAB");
            list.Add("MUSCAT");
            list.Add("SALALAH");
            list.Add("SOHAR");
            break;
        // CEB's nine again.
        case "PAL":
            list.Add("BACOLOD");
            list.Add("DAVAO");
            list.Add("KALIBO");
            list.Add("LAOAG");
            list.Add("MANILA");
            list.Add("ZAMBOANGA");
            list.Add("ANGELES");
            list.Add("CEBU");
            list.Add("ILOILO");
            break;
        // Three entries, identical to TAP's.
        case "PGA":
            list.Add("LISBON");
            list.Add("PORTO");
            list.Add("FUNCHAL");
            break;
        // AUI's ten again.
        case "PIA":
            list.Add("GWADAR");
            list.Add("QUETTA");
            list.Add("TURBAT");
            list.Add("ISLAMABAD");
            list.Add("PESHAWAR");
            list.Add("FAISALABAD");
            list.Add("LAHORE");
            list.Add("MULTAN");
            list.Add("SIALKOT");
            list.Add("KARACHI");
            break;
        // Same seven as AAA.
        case "QFA":
            list.Add("SYDNEY");
            list.Add("DARWIN");
            list.Add("BRISBANE");
            list.Add("ADELAIDE");
            list.Add("HOBART");
            list.Add("MELBOURNE");
            list.Add("AUCKLAND");
            break;
        // Single entry.
        case "QTR":
            list.Add("DOHA");
            break;
        // Third copy of AFR's six.
        case "REU":
            list.Add("PARIS");
            list.Add("NANTES");
            list.Add("TOLOUSE");
            list.Add("NICE");
            list.Add("LYON");
            list.Add("MARSEILLES");
            break;
        // Two entries.
        case "RJA":
            list.Add("AMMAN");
            list.Add("AQABA");
            break;
        // Four entries, used by this key only.
        case "ROT":
            list.Add("BUCHAREST");
            list.Add("ORADEA");
            list.Add("SIBIU");
            list.Add("TIMISOARA");
            break;
        // EIN's six again.
        case "RYR":
            list.Add("CORK");
            list.Add("DONEGAL");
            list.Add("DUBLIN");
            list.Add("KERRY");
            list.Add("KNOCK");
            list.Add("SHANNON");
            break;
        // AFL's seven again.
        case "SDM":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // Three entries, each 1/3 likely with showAirports off.
        case "SAA":
            list.Add("CAPE TOWN");
            list.Add("JOHANNESBURG");
            list.Add("DURBAN");
            break;
        // Four entries, used by this key only.
        case "SAS":
            list.Add("STOCKHOLM");
            list.Add("GOTHENBURG");
            list.Add("MALMO");
            list.Add("RONNEBY");
            break;
        // AFL's seven again.
        case "SBI":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // Single entry.
        case "SEY":
            list.Add("MAHE");
            break;
        // Single entry.
        case "SIA":
            list.Add("SINGAPORE");
            break;
        // ABY's four again.
        case "SVA":
            list.Add("ABU DHABI");
            list.Add("DAMMAM");
            list.Add("JEDDAH");
            list.Add("RIYADH");
            break;
        // AFL's seven again.
        case "SVR":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // Thirteen-name pool, as for AAL.
        case "SWA":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // ACA's eighteen again.
        case "SWG":
            list.Add("ABBOTSFORD");
            list.Add("CALGARY");
            list.Add("EDMONTON");
            list.Add("HALIFAX");
            list.Add("HAMILTON");
            list.Add("KELOWNA");
            list.Add("LONDON");
            list.Add("MONTREAL");
            list.Add("OTTAWA");
            list.Add("QUEBEC");
            list.Add("REGINA");
            list.Add("SASKATOON");
            list.Add("ST JOHNS");
            list.Add("TORONTO");
            list.Add("VANCOUVER");
            list.Add("VICTORIA");
            list.Add("WHITEHORSE");
            list.Add("WINNIPEG");
            break;
        // Same two as OAW.
        case "SWR":
            list.Add("BERN");
            list.Add("ZURICH");
            break;
        // AFL's seven again.
        case "SYL":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // Five names taken from TAI's ten: LA PAZ, BOGOTA, ARMENIA, CALI and QUITO.
        case "TAE":
            list.Add("LA PAZ");
            list.Add("BOGOTA");
            list.Add("ARMENIA");
            list.Add("CALI");
            list.Add("QUITO");
            break;
        // Ten entries, which also form the first half of AVA's list.
        case "TAI":
            list.Add("LA PAZ");
            list.Add("BARRANQUILLA");
            list.Add("BOGOTA");
            list.Add("SAN ANDRES");
            list.Add("ARMENIA");
            list.Add("BUCARAMANGA");
            list.Add("CALI");
            list.Add("GUAYAQUIL");
            list.Add("QUITO");
            list.Add("CARACAS");
            break;
        // Same nine as AZU.
        case "TAM":
            list.Add("CURITIBA");
            list.Add("RIO DE JANEIRO");
            list.Add("BRASILIA");
            list.Add("SAO PAULO");
            list.Add("SALVADOR");
            list.Add("PORTO ALEGRE");
            list.Add("CAMPINAS");
            list.Add("BELO HORIZONTE");
            list.Add("FORTALEZA");
            break;
        // Same three as PGA.
        case "TAP":
            list.Add("LISBON");
            list.Add("PORTO");
            list.Add("FUNCHAL");
            break;
        // BAW's eight again.
        case "TCX":
            list.Add("BELFAST");
            list.Add("BLACKPOOL");
            list.Add("EXETER");
            list.Add("GLASGOW");
            list.Add("LEEDS");
            list.Add("LONDON");
            list.Add("NORWICH");
            list.Add("LIVERPOOL");
            break;
        // Five entries, used by this key only.
        case "THA":
            list.Add("BANGKOK");
            list.Add("CHIANG MAI");
            list.Add("CHIANG RAI");
            list.Add("HAT YAY");
            list.Add("PHUKET");
            break;
        // Single entry, which is also the last of VTA's six.
        case "THT":
            list.Add("TAHITI");
            break;
        // Four entries, used by this key only.
        case "THY":
            list.Add("ANKARA");
            list.Add("ANTALYA");
            list.Add("ISTAMBUL");
            list.Add("KAYSERI");
            break;
        // Last copy of BAW's eight.
        case "TOM":
            list.Add("BELFAST");
            list.Add("BLACKPOOL");
            list.Add("EXETER");
            list.Add("GLASGOW");
            list.Add("LEEDS");
            list.Add("LONDON");
            list.Add("NORWICH");
            list.Add("LIVERPOOL");
            break;
        // Same three as KLM.
        case "TRA":
            list.Add("AMSTERDAM");
            list.Add("KRALENDIJK");
            list.Add("ROTTERDAM");
            break;
        // Third copy of ACA's eighteen.
        case "TSC":
            list.Add("ABBOTSFORD");
            list.Add("CALGARY");
            list.Add("EDMONTON");
            list.Add("HALIFAX");
            list.Add("HAMILTON");
            list.Add("KELOWNA");
            list.Add("LONDON");
            list.Add("MONTREAL");
            list.Add("OTTAWA");
            list.Add("QUEBEC");
            list.Add("REGINA");
            list.Add("SASKATOON");
            list.Add("ST JOHNS");
            list.Add("TORONTO");
            list.Add("VANCOUVER");
            list.Add("VICTORIA");
            list.Add("WHITEHORSE");
            list.Add("WINNIPEG");
            break;
        // AFL's seven again.
        case "TSO":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // BER's ten again.
        case "TUI":
            list.Add("BERLIN");
            list.Add("BONN");
            list.Add("DRESDEN");
            list.Add("DUSSELDORF");
            list.Add("FRANKFURT");
            list.Add("HAMBURG");
            list.Add("HANOVER");
            list.Add("LEIPZIG");
            list.Add("MUNICH");
            list.Add("NUREMBERG");
            break;
        // Same three as ETD.
        case "UAE":
            list.Add("ABU DHABI");
            list.Add("DUBAI");
            list.Add("SHARJAH");
            break;
        // Thirteen-name pool, as for AAL.
        case "UAL":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Thirteen-name pool, as for AAL.
        case "USR":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Last copy of AFL's seven.
        case "UTT":
            list.Add("BELGOROD");
            list.Add("BRIANSK");
            list.Add("KAZAN");
            list.Add("MAGNITOGORSK");
            list.Add("MOSCOW");
            list.Add("SOCHI");
            list.Add("VLADIVOSTOK");
            break;
        // AIJ's six again.
        case "VOI":
            list.Add("MEXICO CITY");
            list.Add("AGUASCALIENTES");
            list.Add("LORETO");
            list.Add("TIJUANA");
            list.Add("MONTERREY");
            list.Add("HEMOSILLO");
            break;
        // Thirteen-name pool, as for AAL.
        case "VRD":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Thirteen-name pool, as for AAL.
        case "VIR":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Last copy of AEA's seven.
        case "VLG":
            list.Add("ALICANTE");
            list.Add("BARCELONA");
            list.Add("BILBAO");
            list.Add("IBIZA");
            list.Add("MALLORCA");
            list.Add("SEVILLA");
            list.Add("MADRID");
            break;
        // Third copy of AAA's seven.
        case "VOZ":
            list.Add("SYDNEY");
            list.Add("DARWIN");
            list.Add("BRISBANE");
            list.Add("ADELAIDE");
            list.Add("HOBART");
            list.Add("MELBOURNE");
            list.Add("AUCKLAND");
            break;
        // Five entries: AZU's nine without CURITIBA, CAMPINAS, BELO HORIZONTE and FORTALEZA.
        case "VRG":
            list.Add("RIO DE JANEIRO");
            list.Add("BRASILIA");
            list.Add("SAO PAULO");
            list.Add("SALVADOR");
            list.Add("PORTO ALEGRE");
            break;
        // Six entries; "TAHITI" is shared with THT.
        case "VTA":
            list.Add("BORA BORA");
            list.Add("HUAHINE");
            list.Add("MAUPITI");
            list.Add("MOOREA");
            list.Add("RAIATEA");
            list.Add("TAHITI");
            break;
        // Third copy of ANA's four.
        case "WAJ":
            list.Add("OSAKA");
            list.Add("TOKYO");
            list.Add("NAGOYA");
            list.Add("HIROSHIMA");
            break;
        // Thirteen-name pool, as for AAL.
        case "WJA":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Same eight as LOT.
        case "WZZ":
            list.Add("BUDAPEST");
            list.Add("TALLIN");
            list.Add("GRONINGEN");
            list.Add("KATOWICE");
            list.Add("KRAKOW");
            list.Add("POZNAN");
            list.Add("RZESZOW");
            list.Add("WARSAW");
            break;
        // Thirty-six entries: KLM's three, AZA's ten, BER's ten and AAL's thirteen, in that order.
        // With showAirports off, any single name is 1/36 likely, and some name from the
        // thirteen-city block comes back 13 times in 36. The labels from here on restart at A, but
        // switch order has no effect on matching.
        case "ABD":
            list.Add("AMSTERDAM");
            list.Add("KRALENDIJK");
            list.Add("ROTTERDAM");
            list.Add("BERGAMO");
            list.Add("BOLOGNA");
            list.Add("LAMEZIA");
            list.Add("NAPLES");
            list.Add("PERUGIA");
            list.Add("PISA");
            list.Add("RIMINI");
            list.Add("ROME");
            list.Add("TURIN");
            list.Add("TRIESTE");
            list.Add("BERLIN");
            list.Add("BONN");
            list.Add("DRESDEN");
            list.Add("DUSSELDORF");
            list.Add("FRANKFURT");
            list.Add("HAMBURG");
            list.Add("HANOVER");
            list.Add("LEIPZIG");
            list.Add("MUNICH");
            list.Add("NUREMBERG");
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Thirteen-name pool, as for AAL.
        case "ABX":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // KQA's three again.
        case "ACP":
            list.Add("NAIROBI");
            list.Add("MOMBASA");
            list.Add("ELDORET");
            break;
        // AZA's ten again.
        case "CLX":
            list.Add("BERGAMO");
            list.Add("BOLOGNA");
            list.Add("LAMEZIA");
            list.Add("NAPLES");
            list.Add("PERUGIA");
            list.Add("PISA");
            list.Add("RIMINI");
            list.Add("ROME");
            list.Add("TURIN");
            list.Add("TRIESTE");
            break;
        // BER's ten again.
        case "DHL":
            list.Add("BERLIN");
            list.Add("BONN");
            list.Add("DRESDEN");
            list.Add("DUSSELDORF");
            list.Add("FRANKFURT");
            list.Add("HAMBURG");
            list.Add("HANOVER");
            list.Add("LEIPZIG");
            list.Add("MUNICH");
            list.Add("NUREMBERG");
            break;
        // Thirteen-name pool, as for AAL.
        case "FDX":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Thirteen-name pool, as for AAL.
        case "GTI":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Same three as KLM.
        case "MPH":
            list.Add("AMSTERDAM");
            list.Add("KRALENDIJK");
            list.Add("ROTTERDAM");
            break;
        // Thirteen-name pool, as for AAL.
        case "PAC":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // AUA's five again.
        case "TAY":
            list.Add("VIENNA");
            list.Add("BAKU");
            list.Add("MANAMA");
            list.Add("MINSK");
            list.Add("BRUSSELS");
            break;
        // Thirteen-name pool, as for AAL.
        case "UPS":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Thirteen-name pool, as for AAL.
        case "BSK":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        // Last of the cases repeating AAL's thirteen names.
        case "TCA":
            list.Add("MIAMI");
            list.Add("CHICAGO");
            list.Add("ORLANDO");
            list.Add("NEW YORK");
            list.Add("SAN FRANCISCO");
            list.Add("LAS VEGAS");
            list.Add("LOS ANGELES");
            list.Add("DALLAS");
            list.Add("WASHINGTON");
            list.Add("BOSTON");
            list.Add("MEMPHIS");
            list.Add("HOUSTON");
            list.Add("SEATTLE");
            break;
        }
        // Runs whenever the switch added nothing: a null, unknown or differently cased key. It
        // only logs and does not return, so the appended names may still supply a result;
        // otherwise "---" is returned. When airline is null, the string concatenation prints
        // nothing after the colon.
        if (list.Count == 0)
        {
            Debug.Log("UATC LIVERY NOT FOUND: " + airline);
        }
        // The fixed names are appended only when this flag is set; with it off, the result comes
        // purely from the airline's own list.
        if (MainVars.showAirports)
        {
            // acfType 4 skips all six names in this block, but it can still get BROOKSVALLEY
            // further down, since 4 is not 3. Example: acfType 4, CurrentAirport 0 and airline ETH
            // give ADDIS ABABA, DIRE DAWA and BROOKSVALLEY, each 1/3 likely.
            if (acfType != 4)
            {
                // Each fixed name is paired with one CurrentAirport index from 0 to 6 and skipped
                // when that index is current, so the paired name is never offered. ROCKY MOUNTAINS
                // also needs acfType below 2, which includes negative values, so acfType 2 and 3
                // never get it.
                if (MainVars.CurrentAirport != 0 && acfType < 2)
                {
                    list.Add("ROCKY MOUNTAINS");
                }
                // Index 1. There is no acfType test here, so every acfType except 4 can get this
                // name.
                if (MainVars.CurrentAirport != 1)
                {
                    list.Add("PARADISE ISLAND");
                }
                // Index 2, under the same rule as index 1.
                if (MainVars.CurrentAirport != 2)
                {
                        list.Add("CAPEVILLE CITY");
                }
                // Index 3, with the same acfType < 2 limit as index 0.
                if (MainVars.CurrentAirport != 3 && acfType < 2)
                {
                    list.Add("SNOWLAKE");
                }
                // Index 4, with no type limit inside this block.
                if (MainVars.CurrentAirport != 4)
                {
                    list.Add("GREEN VALLEY");
                }
                // Index 5. A CurrentAirport outside 0 to 6 excludes nothing, so acfType 0 would
                // then gain all seven fixed names.
                if (MainVars.CurrentAirport != 5)
                {
                    list.Add("STREAMWOOD");
                }
            }

            // This test sits outside the acfType != 4 block, so it depends only on index 6 and on
            // acfType not being 3. Worked count for acfType 3 and CurrentAirport 6: PARADISE
            // ISLAND, CAPEVILLE CITY, GREEN VALLEY and STREAMWOOD are added, the index 0 and 3
            // names need acfType < 2, and BROOKSVALLEY is skipped. So four names join the
            // airline's list.
            if (MainVars.CurrentAirport != 6 && acfType != 3)
            {
                list.Add("BROOKSVALLEY");
            }
        }
        // An empty List throws when indexed, and Range(0, 0) can only yield 0, so this guard is
        // what lets the "---" fallback be returned instead.
        if (list.Count > 0)
        {
            // Unity's integer Random.Range excludes its maximum, so the index runs from 0 to Count
            // - 1 with equal weight. Example: AAL with acfType 0, CurrentAirport 0 and
            // showAirports on gives 13 cities, five block names (ROCKY MOUNTAINS is skipped for
            // index 0) and BROOKSVALLEY, 19 in all. Each has a 1/19 chance, and one of the
            // airline's cities comes back 13 times in 19.
            destination = list[UnityEngine.Random.Range(0, list.Count)];
        }
        // Either the drawn name or "---"; never null, since every added entry is a non-null
        // literal.
        return destination;
    }
}
