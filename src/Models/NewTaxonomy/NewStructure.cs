/*
 * Defines the structure element of a cephalometric tracing, and the geometry scripts that draw
 * each known structure around its landmark points. The script a structure uses is chosen by its
 * Guid: the Script getter switches on the Guid string and returns one of the private script
 * constants, or the stored script for any other Guid. GetDependants has a parallel switch on the
 * same Guid strings that adds the landmark points listed for that structure to a shared result
 * list, so the two switches must be kept in step. AddCaninosYPremolares works on a report whose
 * points already exist. It attaches four process-wide static structures to the first sketch and
 * records on each one the report points it may discard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    /// <summary>
    /// A tracing structure keyed by its Guid. Its drawing comes from Script and its point
    /// dependencies from GetDependants. Several members go through the inherited Guid,
    /// GuidProjection and ReadOnly, so an instance behaves as a known structure only when its Guid
    /// matches one of the constants below.
    /// </summary>
    public class NewStructure : GiocondaElement
    {
        #region GUIDS Y SCRIPTS

        /// <summary>
        /// Draws two straight segments that meet at P(N). One runs from a control point at offset
        /// (3.93,-5.43) into N, and the other runs from N out to offset (5.50,12.50), so the mark
        /// is an open angle with its vertex on the landmark. As in every script here, statements
        /// are separated by CR LF, and each assignment comes before the first statement that reads
        /// it.
        /// </summary>
        private const string SCRIPTNASION = "CONTROL_N1=P(N)+(3.93,-5.43)\r\nCONTROL_N2=P(N)+(5.50,12.50)\r\nLinea(CONTROL_N1,P(N))\r\nLinea(P(N),CONTROL_N2)";
        /// <summary>
        /// Builds control points around P(S) at symmetric offsets of ±1.98 horizontally and ±3.17
        /// vertically. It then chains one Linea and several Arco calls in which each call starts
        /// where the previous one ended, so the outline is one connected curve ending at
        /// CONTROL_SUP. CONTROL_SUP is derived from CONTROL_DCH, so that assignment must stay
        /// before it.
        /// </summary>
        private const string SCRIPTSILLA_TURCA = "CONTROL_DCH=P(S)+(1.98,-3.17)\r\n                                     CONTROL_IZQ=P(S)+(-1.98,-3.17)\r\n                                     CONTROL_SUP=CONTROL_DCH+(8,-5.70)\r\n                                     CONTROL_IZI=P(S)+(-1.98,3.17)\r\n                                     CONTROL_DCI=P(S)+(1.98,3.17)\r\n                                     Linea(CONTROL_IZQ+(-5.12,3.17),CONTROL_IZQ+(-3.17,0.49))\\\r\n                                     Arco(CONTROL_IZQ+(-3.17,0.49),CONTROL_IZQ+(-3.05,-0.61),CONTROL_IZQ+(-0.45,-1.01), CONTROL_IZQ)\r\n                                     Arco(CONTROL_IZQ,CONTROL_IZQ+(-2.213,1.32),CONTROL_IZI+(-2.213,-1.32),CONTROL_IZI)\r\n                                     Arco(CONTROL_IZI,CONTROL_IZI+(1.35,0.78),CONTROL_DCI+(-1.35,0.88),CONTROL_DCI)\r\n                                     Arco(CONTROL_DCI,CONTROL_DCI+(2.213,-1.32),CONTROL_DCH+(2.213,1.32),CONTROL_DCH)\r\n                                     Arco(CONTROL_DCH, CONTROL_DCH+(1.02,-2.83),CONTROL_SUP+(-4,0.90),CONTROL_SUP)";
        /// <summary>
        /// CONTROL_SUP lies on the line from Ba toward S-(7,0), at a distance from Ba equal to the
        /// Ba–Ar distance. For example, with dist=30 and dv=60 the factor is 0.5, so the point is
        /// halfway along. The arc from Ba to Ar bulges through control points at the Ba–Ar midpoint
        /// shifted by ±dist/7 vertically (±5 when dist=35). The final line extends past Ar by a
        /// third of the Ba→Ar vector. dv is a divisor, so S-(7,0) must not coincide with Ba.
        /// </summary>
        private const string SCRIPTBASE_ESFENOIDES = "dist=DistanciaPaP(P(Ba),P(Ar))\r\n                                         dv=DistanciaPaP(P(S)-(7,0),P(Ba))\r\n                                         CONTROL_SUP=P(Ba)+(((P(S)-(7,0))-P(Ba))*(dist/dv))\r\n                                         Linea(CONTROL_SUP,P(Ba))\r\n                                         Arco(P(Ba),((P(Ba)+P(Ar))*(1/2))+(0,dist/7),((P(Ba)+P(Ar))*(1/2))+(0,-1*dist/7),P(Ar))\r\n                                         Linea(P(Ar),P(Ar)+((P(Ar)-P(Ba))*(1/3)))";
        /// <summary>
        /// Escala scales every offset. With 0.75, the left control sits at Or+(-3,-6) and the upper
        /// one at Or+(0.75,-15.75), so changing Escala resizes the ellipse around Or without
        /// changing its proportions. The last two Elipse arguments are passed as given.
        /// </summary>
        private const string SCRIPTORBITAL = "Escala=0.75\r\n                                 CONTROL_IZQ=P(Or)+(-4*Escala,-8*Escala)\r\n                                 CONTROL_SUP=P(Or)+(Escala,-21*Escala)\r\n                                 Elipse(Or,CONTROL_IZQ,CONTROL_SUP,135,360)";
        /// <summary>
        /// Places two control points at fixed offsets from P(Pr) and passes them, together with Pr
        /// itself, to Elipse. The ellipse therefore follows the landmark but keeps a fixed size,
        /// since no factor scales these offsets.
        /// </summary>
        private const string SCRIPTPORION = "CONTROL_INF=(P(Pr) + (-3.49,4.44))\r\n                                 CONTROL_IZQ= (P(Pr) + (-2.48,1.18))\r\n                                 Elipse(CONTROL_INF,CONTROL_IZQ,P(Pr), 0,0)";
        /// <summary>
        /// dientes is the unit vector from OCM to OCC divided by 1.6, so 12*dientes has length
        /// 12/1.6 = 7.5 along that direction; OCC and OCM must differ or the division fails.
        /// CONTROL_IA6 sets the tooth axis from A6. intermedio is where that axis meets the line
        /// RectaPerpP builds through CONTROL_9. vectorPerp is reassigned to CONTROL_9-intermedio
        /// before any drawing, so the earlier Perp2 value only serves to place CONTROL_9. Every
        /// outline point is a weighted sum of vector1, vector2 and the new vectorPerp, and the last
        /// Linea ends at the first Arco's start, closing the outline.
        /// </summary>
        private const string MOLAR_SUPERIOR = "dientes=(P(OCC)-P(OCM))/DistanciaPaP(P(OCC),P(OCM))/1.6\r\nperpDientes=Perp2(dientes)\r\nCONTROL_IA6=P(A6)+(12*dientes)\r\nvector=CONTROL_IA6-P(A6)\r\nvectorPerp=Perp2(vector)\r\nCONTROL_9=P(A6)+(0.477306695187585*vector)+(-0.732999498436909*vectorPerp)\r\nrecta=Recta(P(A6),CONTROL_IA6)\r\nintermedio=Intersecion(recta,RectaPerpP(CONTROL_9,recta))\r\nvector1=intermedio-P(A6)\r\nvector2=CONTROL_IA6-intermedio\r\nvectorPerp=CONTROL_9-intermedio\r\nArco(P(A6)+(0.257852100843311*vector1)+(0.805286125988262*vectorPerp),P(A6)+(0.259215295017024*vector1)+(0.375618766066346*vectorPerp),P(A6)+(-0.180063973214549*vector1)+(0.262807597197477*vectorPerp),P(A6)+(0.0425756519944273*vector1)+(-0.214232705054581*vectorPerp))\r\nArco(P(A6)+(0.0425756519944273*vector1)+(-0.214232705054581*vectorPerp),P(A6)+(0.314401773902286*vector1)+(-0.641052789619592*vectorPerp),P(A6)+(0.754279809084644*vector1)+(-0.557980388692173*vectorPerp),intermedio+(0.12916421049034*vector2)+(-0.392462828718192*vectorPerp))\r\nArco(intermedio+(0.12916421049034*vector2)+(-0.392462828718192*vectorPerp),intermedio+(0.494474188442717*vector2)+(-0.596732796497375*vectorPerp),intermedio+(1.1469285732691*vector2)+(-0.541059771942306*vectorPerp),intermedio+(0.998575876943105*vector2)+(0.102134624370167*vectorPerp))\r\nLinea(intermedio+(0.998575876943105*vector2)+(0.102134624370167*vectorPerp),intermedio+(0.806341499754566*vector2)+(0.702127947369976*vectorPerp))\r\nLinea(intermedio+(0.806341499754568*vector2)+(0.702127947369976*vectorPerp),intermedio+(0.828537175323302*vector2)+(1.21483824066964*vectorPerp))\r\nArco(intermedio+(0.828537175323302*vector2)+(1.21483824066964*vectorPerp),intermedio+(0.742765815652336*vector2)+(1.59527860757505*vectorPerp),intermedio+(0.76747022041375*vector2)+(1.76405822497317*vectorPerp),intermedio+(0.462899964021978*vector2)+(1.9902874163277*vectorPerp))\r\nArco(intermedio+(0.462899964021978*vector2)+(1.9902874163277*vectorPerp),intermedio+(0.126843237657728*vector2)+(2.0034439395077*vectorPerp),intermedio+(0.349013274477785*vector2)+(1.88041472038869*vectorPerp),intermedio+(0.279141813216315*vector2)+(1.36049456252068*vectorPerp))\r\nLinea(intermedio+(0.279141813216315*vector2)+(1.36049456252068*vectorPerp),intermedio+(0.198643421049983*vector2)+(1.19734493177435*vectorPerp))\r\nArco(intermedio+(0.198643421049983*vector2)+(1.19734493177435*vectorPerp),intermedio+(0.110496364834098*vector2)+(0.915204951239654*vectorPerp),P(A6)+(0.928989050140946*vector1)+(0.940346533860994*vectorPerp),P(A6)+(0.884136411282305*vector1)+(1.17664646806194*vectorPerp))\r\nLinea(P(A6)+(0.884136411282305*vector1)+(1.17664646806194*vectorPerp),P(A6)+(0.661562594110509*vector1)+(1.81091104967312*vectorPerp))\r\nArco(P(A6)+(0.661562594110509*vector1)+(1.81091104967312*vectorPerp),P(A6)+(0.543583413452167*vector1)+(2.05542984537432*vectorPerp),P(A6)+(0.422534536631642*vector1)+(1.97629972768765*vectorPerp),P(A6)+(0.331318045693881*vector1)+(1.8787620900172*vectorPerp))\r\nArco(P(A6)+(0.331318045693881*vector1)+(1.8787620900172*vectorPerp),P(A6)+(0.209093108125625*vector1)+(1.64313902224976*vectorPerp),P(A6)+(0.244529366994881*vector1)+(1.39557588846757*vectorPerp),P(A6)+(0.211323774696262*vector1)+(1.16482424062425*vectorPerp))\r\nLinea(P(A6)+(0.211323774696262*vector1)+(1.16482424062425*vectorPerp),P(A6)+(0.257852100843311*vector1)+(0.805286125988262*vectorPerp))";
        /// <summary>
        /// Same construction as the upper molar but anchored on P(B6). CONTROL_IB6 is additionally
        /// shifted by -0.3233*perpDientes, which tilts the axis slightly off the OCM→OCC direction.
        /// CONTROL_14 is placed on the positive vectorPerp side with weight 0.9907, so the crown is
        /// drawn on the opposite side of the axis from the upper molar. The outline closes at about
        /// 0.041*vector1+0.201*vectorPerp, almost where it starts.
        /// </summary>
        private const string MOLAR_INFERIOR = "dientes=(P(OCC)-P(OCM))/DistanciaPaP(P(OCC),P(OCM))/1.6\r\nperpDientes=Perp2(dientes)\r\nCONTROL_IB6=P(B6)+(12*dientes)-(0.323307762536557*perpDientes)\r\nvector=CONTROL_IB6-P(B6)\r\nvectorPerp=Perp2(vector)\r\nCONTROL_14=P(B6)+(0.452084256333367*vector)+(0.990669446432845*vectorPerp)\r\nrecta=Recta(P(B6),CONTROL_IB6)\r\nintermedio=Intersecion(recta,RectaPerpP(CONTROL_14,recta))\r\nvector1=intermedio-P(B6)\r\nvector2=CONTROL_IB6-intermedio\r\nvectorPerp=CONTROL_14-intermedio\r\nArco(P(B6)+(0.0590598117892519*vector1)+(0.201558701423186*vectorPerp),P(B6)+(-0.145010572312554*vector1)+(-0.163284544564241*vectorPerp),P(B6)+(0.159535924771189*vector1)+(-0.256123343870368*vectorPerp),P(B6)+(0.572758395915542*vector1)+(-0.22101087598422*vectorPerp))\r\nArco(P(B6)+(0.572758395915542*vector1)+(-0.22101087598422*vectorPerp),P(B6)+(0.870711005675366*vector1)+(-0.330910033575402*vectorPerp),intermedio+(0.0694019407852808*vector2)+(-0.368576951955936*vectorPerp),intermedio+(0.511646768034911*vector2)+(-0.269851822635484*vectorPerp))\r\nArco(intermedio+(0.511646768034911*vector2)+(-0.269851822635484*vectorPerp),intermedio+(0.670269991776383*vector2)+(-0.321866353509189*vectorPerp),intermedio+(1.01981092124115*vector2)+(-0.340995175788375*vectorPerp),intermedio+(1.03540032813099*vector2)+(-0.0598518174048308*vectorPerp))\r\nLinea(intermedio+(1.03540032813099*vector2)+(-0.0598518174048308*vectorPerp),intermedio+(0.846553130346507*vector2)+(0.487926914369374*vectorPerp))\r\nLinea(intermedio+(0.846553130346507*vector2)+(0.487926914369374*vectorPerp),intermedio+(0.665806003095272*vector2)+(1.01733155065262*vectorPerp))\r\nArco(intermedio+(0.665806003095272*vector2)+(1.01733155065262*vectorPerp),intermedio+(0.574204927138346*vector2)+(1.16751294393767*vectorPerp),intermedio+(0.542181152448862*vector2)+(1.23133399278016*vectorPerp),intermedio+(0.243948286409837*vector2)+(1.42413153801523*vectorPerp))\r\nArco(intermedio+(0.243948286409837*vector2)+(1.42413153801523*vectorPerp),intermedio+(0.040331726360853*vector2)+(1.59355673688602*vectorPerp),P(B6)+(0.612302842415094*vector1)+(1.59350328653566*vectorPerp),P(B6)+(0.881878884969067*vector1)+(1.35420053971784*vectorPerp))\r\nLinea(P(B6)+(0.881878884969067*vector1)+(1.35420053971784*vectorPerp),P(B6)+(0.952386299236074*vector1)+(1.25398333238481*vectorPerp))\r\nArco(P(B6)+(0.952386299236074*vector1)+(1.25398333238481*vectorPerp),intermedio+(0.201767768219216*vector2)+(0.926565046663879*vectorPerp),P(B6)+(0.910961945974181*vector1)+(0.908705812930449*vectorPerp),P(B6)+(0.686038940405752*vector1)+(1.16714512453828*vectorPerp))\r\nLinea(P(B6)+(0.686038940405752*vector1)+(1.16714512453828*vectorPerp),P(B6)+(0.55466505998686*vector1)+(1.28395467292157*vectorPerp))\r\nArco(P(B6)+(0.55466505998686*vector1)+(1.28395467292157*vectorPerp),P(B6)+(0.246189493447738*vector1)+(1.54869462626541*vectorPerp),P(B6)+(-0.133617919164354*vector1)+(1.55332680756406*vectorPerp),P(B6)+(-0.144154619376871*vector1)+(1.34653279100931*vectorPerp))\r\nArco(P(B6)+(-0.144154619376871*vector1)+(1.34653279100931*vectorPerp),P(B6)+(0.0374730736172844*vector1)+(1.01445073147599*vectorPerp),P(B6)+(0.165617940947194*vector1)+(0.9275749528404*vectorPerp),P(B6)+(0.16784834301165*vector1)+(0.577168209472281*vectorPerp))\r\nLinea(P(B6)+(0.16784834301165*vector1)+(0.577168209472281*vectorPerp),P(B6)+(0.0414649277119483*vector1)+(0.201352074711928*vectorPerp))";
        /// <summary>
        /// The tooth axis runs from P(A1R) to P(A1), and P(A1L) projected onto it gives intermedio.
        /// A second projection of CONTROL_9 gives intermedio1. Points on the root side are
        /// expressed from A1R with vector1/vector3, and points on the crown side from
        /// intermedio/intermedio1 with vector2/vector4. This way the outline stretches with the
        /// A1R–A1 distance and turns with the axis. The first and last arcs both touch P(A1R), so
        /// the outline is closed.
        /// </summary>
        private const string INCISIVO_SUPERIOR = "vector=P(A1)-P(A1R)\r\nvectorPerp=Perp2(vector)\r\nCONTROL_9=P(A1R)+(0.514192305742815*vector)+(0.136626286177708*vectorPerp)\r\nrecta=Recta(P(A1R),P(A1))\r\nintermedio=Intersecion(recta,RectaPerpP(P(A1L),recta))\r\nvector1=intermedio-P(A1R)\r\nvector2=P(A1)-intermedio\r\nvectorPerp=P(A1L)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(CONTROL_9,recta))\r\nvector3=intermedio1-P(A1R)\r\nvector4=P(A1)-intermedio1\r\nvectorPerp1=CONTROL_9-intermedio1\r\nArco(P(A1R),P(A1R)+(0.6*vectorPerp),P(A1R)+(0.611358349756082*vector3)+(0.707177708317451*vectorPerp),P(A1R)+(0.975038097050264*vector3)+(0.849059394259681*vectorPerp))\r\nArco(P(A1R)+(0.975038097050264*vector3)+(0.849059394259681*vectorPerp),P(A1R)+(1.111349189423653*vector3)+(1.18559270955713*vectorPerp),P(A1R)+(0.866421671566569*vector1)+(1.15*vectorPerp),intermedio+(vectorPerp))\r\nArco(intermedio+(vectorPerp),intermedio+(0.398003559917255*vector2)+(0.800979644735839*vectorPerp),intermedio+(1*vector2)+(0.3*vectorPerp),intermedio1+(1*vector4))\r\nArco(intermedio1+(1*vector4),intermedio1+(0.999781502062047*vector4)+(0.233352701561693*vectorPerp1),intermedio1+(0.90785423023906*vector4)+(0.449079086418659*vectorPerp1),intermedio1+(0.802192724281173*vector4)+(0.458002354195715*vectorPerp1))\r\nArco(intermedio1+(0.802192724281173*vector4)+(0.458002354195715*vectorPerp1),intermedio1+(0.31149050898483*vector4)+(0.352640847896239*vectorPerp1),intermedio1+(0.406385402099701*vector4)+(1.61148226100931*vectorPerp1),intermedio1+(1.01221832368748*vectorPerp1))\r\nArco(intermedio1+(1.01221832368748*vectorPerp1),P(A1R)+(0.670290688153412*vector3)+(0.830053291476694*vectorPerp1),P(A1R)+(0.761446311139476*vectorPerp1),P(A1R))";
        /// <summary>
        /// Mirrors the upper incisor construction on B1R, B1 and B1L. CONTROL_5 has a negative
        /// weight on vectorPerp (-0.1313), putting it on the side opposite the upper incisor's
        /// CONTROL_9. The outline starts and ends at P(B1R); the weights are tuned separately from
        /// the upper tooth, so editing one script does not change the other.
        /// </summary>
        private const string INCISIVO_INFERIOR = "vector=P(B1)-P(B1R)\r\nvectorPerp=Perp2(vector)\r\nCONTROL_5=P(B1R)+(0.510854881141422*vector)+(-0.131289550399355*vectorPerp)\r\nrecta=Recta(P(B1R),P(B1))\r\nintermedio=Intersecion(recta,RectaPerpP(P(B1L),recta))\r\nvector1=intermedio-P(B1R)\r\nvector2=P(B1)-intermedio\r\nvectorPerp=P(B1L)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(CONTROL_5,recta))\r\nvector3=intermedio1-P(B1R)\r\nvector4=P(B1)-intermedio1\r\nvectorPerp1=CONTROL_5-intermedio1\r\nArco(P(B1R),P(B1R)+(0.705507324513532*vectorPerp),P(B1R)+(0.533460748050033*vector3)+(0.770227141968233*vectorPerp),P(B1R)+(0.951861705837591*vector3)+(0.844969013221855*vectorPerp))\r\nArco(P(B1R)+(0.951861705837591*vector3)+(0.844969013221855*vectorPerp),P(B1R)+(1.100315706959928*vector3)+(1.11205932298681*vectorPerp),P(B1R)+(0.828614387418582*vector1)+(1.19693980839593*vectorPerp),intermedio+(1.04301249797111*vectorPerp))\r\nArco(intermedio+(1.04301249797111*vectorPerp),intermedio+(0.281991139213424*vector2)+(0.956687849451822*vectorPerp),intermedio+(1.00369392921055*vector2)+(0.342426930539629*vectorPerp),intermedio+(1.00412363989188*vector2)+(0.0215062489855541*vectorPerp))\r\nArco(intermedio+(1.00412363989188*vector2)+(0.0215062489855541*vectorPerp),intermedio1+(1.00318338519858*vector4)+(0.333007007682038*vectorPerp1),intermedio1+(0.933770637179106*vector4)+(0.464061254455213*vectorPerp1),intermedio1+(0.710368172603661*vector4)+(0.517596933424154*vectorPerp1))\r\nArco(intermedio1+(0.710368172603661*vector4)+(0.517596933424154*vectorPerp1),intermedio1+(0.318984336790933*vector4)+(0.541097733305975*vectorPerp1),intermedio1+(0.464132226025352*vector4)+(1.43843458481273*vectorPerp1),P(B1R)+(0.993704747194883*vector3)+(0.985204746147682*vectorPerp1))\r\nArco(P(B1R)+(0.993704747194883*vector3)+(0.985204746147682*vectorPerp1),P(B1R)+(0.47594743433678*vector3)+(0.799086865472529*vectorPerp1),P(B1R)+(0.0156811802639819*vector3)+(0.785609646738748*vectorPerp1),P(B1R))";
        private const string ARCO_ZIGOMATICO_DERECHO = "Arco(P(AZ)+(-0.7272893,-2.639512),P(AZ)+(1.056847,-1.747093),P(AZ)+(1.333723,0.6964707),P(AZ)+(1.086664,2.480457))\r\nArco(P(AZ)+(1.086664,2.480457),P(AZ)+(0.3599718,3.160474),P(AZ)+(-0.4475382,1.809582),P(AZ)+(-0.6815157,1.18256))\r\nArco(P(AZ)+(-0.6815157,1.18256),P(AZ)+(-0.8900799,0.3409225),P(AZ)+(-2.076126,-2.217217),P(AZ)+(-0.7483308,-2.632869))";
        private const string ARCO_ZIGOMATICO_IZQUIERDO = "Arco(P(ZA)+(0.7272893,-2.639512),P(ZA)+(-1.056847,-1.747093),P(ZA)+(-1.333723,0.6964707),P(ZA)+(-1.086664,2.480457))\r\nArco(P(ZA)+(-1.086664,2.480457),P(ZA)+(-0.3599718,3.160474),P(ZA)+(0.4475382,1.809582),P(ZA)+(0.6815157,1.18256))\r\nArco(P(ZA)+(0.6815157,1.18256),P(ZA)+(0.8900799,0.3409225),P(ZA)+(2.076126,-2.217217),P(ZA)+(0.7483308,-2.632869))";
        /// <summary>
        /// FactorEscala=0.75 makes each arm 4.0*0.75 = 3 units long. The four segments trace a
        /// horizontal bar from +3 to -3, back to the landmark, then a vertical bar from the
        /// landmark to +3 and across to -3. The result is a plus sign six units wide and six tall
        /// centred on P(VARIABLEPUNTO3B).
        /// </summary>
        private const string CANINO_DERECHO = "FactorEscala=0.75\r\nLinea(P(VARIABLEPUNTO3B)+(4.0*FactorEscala,0),P(VARIABLEPUNTO3B)+(-4.0*FactorEscala,0))\r\nLinea(P(VARIABLEPUNTO3B)+(-4.0*FactorEscala,0),P(VARIABLEPUNTO3B))\r\nLinea(P(VARIABLEPUNTO3B),P(VARIABLEPUNTO3B)+(0,4.0*FactorEscala))\r\nLinea(P(VARIABLEPUNTO3B)+(0,4.0*FactorEscala),P(VARIABLEPUNTO3B)+(0,-4.0*FactorEscala))";
        /// <summary>
        /// Same plus-sign mark as the right canine, centred on P(B3) instead. The two scripts
        /// differ only in the landmark they read.
        /// </summary>
        private const string CANINO_IZQUIERDO = "FactorEscala=0.75\r\nLinea(P(B3)+(4.0*FactorEscala,0),P(B3)+(-4.0*FactorEscala,0))\r\nLinea(P(B3)+(-4.0*FactorEscala,0),P(B3))\r\nLinea(P(B3),P(B3)+(0,4.0*FactorEscala))\r\nLinea(P(B3)+(0,4.0*FactorEscala),P(B3)+(0,-4.0*FactorEscala))";
        /// <summary>
        /// Four arcs at fixed offsets around P(CG), each starting where the previous one ended. The
        /// last one ends at (-1.6186,-0.0233), near the first start at (-1.5814,-0.1302), so the
        /// shape is closed only approximately and does not scale with any other landmark.
        /// </summary>
        private const string CRESTA_GALLI = "Arco(P(CG)+(-1.581383,-0.1302348),P(CG)+(-1.063291,-1.335171),P(CG)+(-0.6458641,-2.562881),P(CG)+(-0.06975467,-3.72558))\r\nArco(P(CG)+(-0.06975467,-3.72558),P(CG)+(0.6489,-2.597134),P(CG)+(1.096843,-1.291515),P(CG)+(1.679083,-0.05581168))\r\nArco(P(CG)+(1.679083,-0.05581168),P(CG)+(1.08302,1.057844),P(CG)+(0.520571,2.141664),P(CG)+(-0.2185917,3.139535))\r\nArco(P(CG)+(-0.2185917,3.139535),P(CG)+(-0.9069639,2.209302),P(CG)+(-1.511615,1.093023),P(CG)+(-1.618592,-0.02325581))";
        /// <summary>
        /// The four control points are fixed offsets from P(VARIABLEPUNTO1B), with the apex 10
        /// units below and the incisal edge 3 units above. vecDiente and perpDiente are recomputed
        /// before the third arc, so the first two arcs follow the MII→AII side and the third
        /// follows the AII→DII side. Two lines close the shape back to MII.
        /// </summary>
        private const string INCISIVO_INFERIOR_IZQUIERDO = "CONTROL_AII=P(VARIABLEPUNTO1B)+(2.0,10.0)\r\nCONTROL_DII=P(VARIABLEPUNTO1B)+(3.5,-3.0)\r\nCONTROL_MII=P(VARIABLEPUNTO1B)+(0.5,-3.0)\r\nCONTROL_III=P(VARIABLEPUNTO1B)+(2.0,-3.0)\r\nvecDiente=P(CONTROL_AII)-P(CONTROL_MII)\r\nperpDiente=Perp2(vecDiente)\r\nArco(P(CONTROL_MII),P(CONTROL_MII)+(0.327*vecDiente)+(0.033*perpDiente),P(CONTROL_MII)+(0.666*vecDiente)+(0.077*perpDiente),P(CONTROL_MII)+(0.96*vecDiente)+(0.055*perpDiente))\r\nArco(P(CONTROL_MII)+(0.96*vecDiente)+(0.055*perpDiente),P(CONTROL_MII)+(vecDiente)+(0.0128*perpDiente),P(CONTROL_MII)+(vecDiente)+(0.0113*perpDiente),P(CONTROL_AII))\r\nvecDiente=P(CONTROL_DII)-P(CONTROL_AII)\r\nperpDiente=Perp2(vecDiente)\r\nArco(P(CONTROL_AII),P(CONTROL_AII)+(0.1*vecDiente)+(0.138*perpDiente),P(CONTROL_AII)+(0.81*vecDiente)+(0.044*perpDiente),P(CONTROL_DII))\r\nLinea(P(CONTROL_DII),P(CONTROL_III))\r\nLinea(P(CONTROL_III),P(CONTROL_MII))";
        /// <summary>
        /// Mirror of the left lower incisor: every x offset is negated and Perp1 replaces Perp2.
        /// This flips the perpendicular so the arcs bulge outward on the right side as well; using
        /// the same perpendicular as the left script would bow them inward.
        /// </summary>
        private const string INCISIVO_INFERIOR_DERECHO = "CONTROL_AII=P(VARIABLEPUNTO1B)+(-2.0,10.0)\r\nCONTROL_DII=P(VARIABLEPUNTO1B)+(-3.5,-3.0)\r\nCONTROL_MII=P(VARIABLEPUNTO1B)+(-0.5,-3.0)\r\nCONTROL_III=P(VARIABLEPUNTO1B)+(-2.0,-3.0)\r\nvecDiente=P(CONTROL_AII)-P(CONTROL_MII)\r\nperpDiente=Perp1(vecDiente)\r\nArco(P(CONTROL_MII),P(CONTROL_MII)+(0.327*vecDiente)+(0.033*perpDiente),P(CONTROL_MII)+(0.666*vecDiente)+(0.077*perpDiente),P(CONTROL_MII)+(0.96*vecDiente)+(0.055*perpDiente))\r\nArco(P(CONTROL_MII)+(0.96*vecDiente)+(0.055*perpDiente),P(CONTROL_MII)+(vecDiente)+(0.0128*perpDiente),P(CONTROL_MII)+(vecDiente)+(0.0113*perpDiente),P(CONTROL_AII))\r\nvecDiente=P(CONTROL_DII)-P(CONTROL_AII)\r\nperpDiente=Perp1(vecDiente)\r\nArco(P(CONTROL_AII),P(CONTROL_AII)+(0.1*vecDiente)+(0.138*perpDiente),P(CONTROL_AII)+(0.81*vecDiente)+(0.044*perpDiente),P(CONTROL_DII))\r\nLinea(P(CONTROL_DII),P(CONTROL_III))\r\nLinea(P(CONTROL_III),P(CONTROL_MII))";
        /// <summary>
        /// Control points are fixed offsets from P(VARIABLEPUNTO1A), with the apex 12 units above.
        /// MSI and DSI are projected onto the ASI→ISI axis to get intermedio and intermedio1. The
        /// outline then runs in those local frames, from near MSI around the apex through ASI, out
        /// to DSI and down to ISI. vector is assigned but the drawing calls only read vector1 to
        /// vector4 and the perpendiculars.
        /// </summary>
        private const string INCISIVO_SUPERIOR_IZQUIERDO = "CONTROL_ASI=P(VARIABLEPUNTO1A)+(2.5,-12.0)\r\nCONTROL_DSI=P(VARIABLEPUNTO1A)+(5.0,2.0)\r\nCONTROL_MSI=P(VARIABLEPUNTO1A)+(0.3,2.0)\r\nCONTROL_ISI=P(VARIABLEPUNTO1A)+(2.5,3.0)\r\nvector=P(CONTROL_ISI)-P(CONTROL_ASI)\r\nrecta=Recta(P(CONTROL_ASI),P(CONTROL_ISI))\r\nintermedio=Intersecion(recta,RectaPerpP(P(CONTROL_MSI),recta))\r\nvector1=intermedio-P(CONTROL_ASI)\r\nvector2=P(CONTROL_ISI)-intermedio\r\nvectorPerp=P(CONTROL_MSI)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(P(CONTROL_DSI),recta))\r\nvector3=intermedio1-P(CONTROL_ASI)\r\nvector4=P(CONTROL_ISI)-intermedio1\r\nvectorPerp1=P(CONTROL_DSI)-intermedio1\r\nArco(P(CONTROL_ASI)+(0.99475302668645*vector1)+(1.03928024502297*vectorPerp),P(CONTROL_ASI)+(0.706854719050384*vector1)+(0.837872817764165*vectorPerp),P(CONTROL_ASI)+(0.549148106573769*vector1)+(0.496127029096478*vectorPerp),P(CONTROL_ASI)+(0.251099713996946*vector1)+(0.414328101071975*vectorPerp))\r\nArco(P(CONTROL_ASI)+(0.251099713996946*vector1)+(0.414328101071975*vectorPerp),P(CONTROL_ASI)+(0.0799325634905275*vector1)+(0.472047856049005*vectorPerp),P(CONTROL_ASI)+(0.234801531393568*vectorPerp),P(CONTROL_ASI))\r\nArco(P(CONTROL_ASI),P(CONTROL_ASI)+(0.0465108122708858*vector3)+(0.606009533176969*vectorPerp1),P(CONTROL_ASI)+(0.325007910476558*vector3)+(0.484569115533026*vectorPerp1),P(CONTROL_ASI)+(0.507384393208567*vector3)+(0.60758666868427*vectorPerp1))\r\nArco(P(CONTROL_ASI)+(0.507384393208567*vector3)+(0.60758666868427*vectorPerp1),P(CONTROL_ASI)+(0.866031256029327*vector3)+(0.732810774003177*vectorPerp1),P(CONTROL_ASI)+(0.835380771753811*vector3)+(0.976545509571007*vectorPerp1),intermedio1+(1*vectorPerp1))\r\nArco(intermedio1+(1*vectorPerp1),intermedio1+(1.30251593108331*vector4)+(0.866243474313385*vectorPerp1),intermedio1+(0.84527312563921*vector4)+(0.43494023605962*vectorPerp1),intermedio1+(1*vector4))\r\nArco(intermedio1+(1*vector4),intermedio+(1*vector2)+(1.48256508422665*vectorPerp),intermedio+(0.400604279853643*vector2)+(1.03774885145482*vectorPerp),intermedio+(0.014912961525668*vector2)+(1.05796324655436*vectorPerp))";
        /// <summary>
        /// Same weights as the left upper incisor with every x offset negated. Because the frame
        /// vectors are built from the control points rather than from Perp1/Perp2, negating the
        /// offsets alone mirrors the outline.
        /// </summary>
        private const string INCISIVO_SUPERIOR_DERECHO = "CONTROL_ASI=P(VARIABLEPUNTO1A)+(-2.5,-12.0)\r\nCONTROL_DSI=P(VARIABLEPUNTO1A)+(-5.0,2.0)\r\nCONTROL_MSI=P(VARIABLEPUNTO1A)+(-0.3,2.0)\r\nCONTROL_ISI=P(VARIABLEPUNTO1A)+(-2.5,3.0)\r\nvector=P(CONTROL_ISI)-P(CONTROL_ASI)\r\nrecta=Recta(P(CONTROL_ASI),P(CONTROL_ISI))\r\nintermedio=Intersecion(recta,RectaPerpP(P(CONTROL_MSI),recta))\r\nvector1=intermedio-P(CONTROL_ASI)\r\nvector2=P(CONTROL_ISI)-intermedio\r\nvectorPerp=P(CONTROL_MSI)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(P(CONTROL_DSI),recta))\r\nvector3=intermedio1-P(CONTROL_ASI)\r\nvector4=P(CONTROL_ISI)-intermedio1\r\nvectorPerp1=P(CONTROL_DSI)-intermedio1\r\nArco(P(CONTROL_ASI)+(0.99475302668645*vector1)+(1.03928024502297*vectorPerp),P(CONTROL_ASI)+(0.706854719050384*vector1)+(0.837872817764165*vectorPerp),P(CONTROL_ASI)+(0.549148106573769*vector1)+(0.496127029096478*vectorPerp),P(CONTROL_ASI)+(0.251099713996946*vector1)+(0.414328101071975*vectorPerp))\r\nArco(P(CONTROL_ASI)+(0.251099713996946*vector1)+(0.414328101071975*vectorPerp),P(CONTROL_ASI)+(0.0799325634905275*vector1)+(0.472047856049005*vectorPerp),P(CONTROL_ASI)+(0.234801531393568*vectorPerp),P(CONTROL_ASI))\r\nArco(P(CONTROL_ASI),P(CONTROL_ASI)+(0.0465108122708858*vector3)+(0.606009533176969*vectorPerp1),P(CONTROL_ASI)+(0.325007910476558*vector3)+(0.484569115533026*vectorPerp1),P(CONTROL_ASI)+(0.507384393208567*vector3)+(0.60758666868427*vectorPerp1))\r\nArco(P(CONTROL_ASI)+(0.507384393208567*vector3)+(0.60758666868427*vectorPerp1),P(CONTROL_ASI)+(0.866031256029327*vector3)+(0.732810774003177*vectorPerp1),P(CONTROL_ASI)+(0.835380771753811*vector3)+(0.976545509571007*vectorPerp1),intermedio1+(1*vectorPerp1))\r\nArco(intermedio1+(1*vectorPerp1),intermedio1+(1.30251593108331*vector4)+(0.866243474313385*vectorPerp1),intermedio1+(0.84527312563921*vector4)+(0.43494023605962*vectorPerp1),intermedio1+(1*vector4))\r\nArco(intermedio1+(1*vector4),intermedio+(1*vector2)+(1.48256508422665*vectorPerp),intermedio+(0.400604279853643*vector2)+(1.03774885145482*vectorPerp),intermedio+(0.014912961525668*vector2)+(1.05796324655436*vectorPerp))";
        /// <summary>
        /// CONTROL_AMI is 12 units below P(OMI), so vector = OMI-AMI = (0,-12) and the tooth axis
        /// is vertical whatever the arch. B6 is projected onto that axis to give intermedio, and
        /// vectorPerp becomes B6-intermedio, so B6 sets the crown width. The last Arco ends on the
        /// exact point where the first one starts, closing the outline.
        /// </summary>
        private const string MOLAR_INFERIOR_IZQUIERDO = "CONTROL_AMI=P(OMI)+(0.0,12.0)\r\nCONTROL_OMI=P(OMI)\r\nvector=P(CONTROL_OMI)-P(CONTROL_AMI)\r\nvectorPerp=Perp2(vector)\r\nCONTROL_4=P(CONTROL_AMI)+(0.669171512725625*vector)+(-0.363680990861717*vectorPerp)\r\nrecta=Recta(P(CONTROL_AMI),P(CONTROL_OMI))\r\nintermedio=Intersecion(recta,RectaPerpP(P(B6),recta))\r\nvector1=intermedio-P(CONTROL_AMI)\r\nvector2=P(CONTROL_OMI)-intermedio\r\nvectorPerp=P(B6)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(CONTROL_4,recta))\r\nvector3=intermedio1-P(CONTROL_AMI)\r\nvector4=P(CONTROL_OMI)-intermedio1\r\nvectorPerp1=CONTROL_4-intermedio1\r\nArco(P(CONTROL_AMI)+(0.911780217672724*vector1)+(0.989571451849438*vectorPerp),P(CONTROL_AMI)+(0.780667174377907*vector1)+(0.704334486263646*vectorPerp),P(CONTROL_AMI)+(0.658333228834444*vector1)+(0.850192731530063*vectorPerp),P(CONTROL_AMI)+(0.24586833065158*vector1)+(0.756437952224214*vectorPerp))\r\nArco(P(CONTROL_AMI)+(0.24586833065158*vector1)+(0.756437952224214*vectorPerp),P(CONTROL_AMI)+(0.669945790614306*vectorPerp),P(CONTROL_AMI)+(-0.0645281572421727*vector1)+(0.525293112986801*vectorPerp),P(CONTROL_AMI))\r\nArco(P(CONTROL_AMI),P(CONTROL_AMI)+(-0.263608053608713*vector3)+(0.282373295774063*vectorPerp1),P(CONTROL_AMI)+(0.0394624653800578*vector3)+(0.798254555103312*vectorPerp1),intermedio1+(0.0835215758475062*vector4)+(1.02473899449694*vectorPerp1))\r\nArco(intermedio1+(0.0835215758475062*vector4)+(1.02473899449694*vectorPerp1),intermedio1+(0.580373408674809*vector4)+(1.09766776438584*vectorPerp1),intermedio1+(0.940703504218697*vector4)+(0.904304069400893*vectorPerp1),intermedio1+(0.815767916975231*vector4)+(0.602118833911328*vectorPerp1))\r\nArco(intermedio1+(0.815767916975231*vector4)+(0.602118833911328*vectorPerp1),intermedio1+(0.7169167466933*vector4)+(0.278170393001765*vectorPerp1),intermedio1+(0.980271063469923*vector4)+(0.281791201702834*vectorPerp1),intermedio1+(1*vector4))\r\nArco(intermedio1+(1*vector4),intermedio+(0.969530199964444*vector2)+(0.252762126022486*vectorPerp),intermedio+(0.384123447907555*vector2)+(1.16636297438488*vectorPerp),P(CONTROL_AMI)+(0.911780217672724*vector1)+(0.989571451849438*vectorPerp))";
        /// <summary>
        /// Mirror of the left lower molar on P(OMD), with Perp1 placing CONTROL_4 on the other side
        /// and P(VARIABLEPUNTO6B) setting the crown width.
        /// </summary>
        private const string MOLAR_INFERIOR_DERECHO = "CONTROL_AMD=P(OMD)+(0.0,12.0)\r\nCONTROL_OMD=P(OMD)\r\nvector=P(CONTROL_OMD)-P(CONTROL_AMD)\r\nvectorPerp=Perp1(vector)\r\nCONTROL_4=P(CONTROL_AMD)+(0.669171512725625*vector)+(-0.363680990861717*vectorPerp)\r\nrecta=Recta(P(CONTROL_AMD),P(CONTROL_OMD))\r\nintermedio=Intersecion(recta,RectaPerpP(P(VARIABLEPUNTO6B),recta))\r\nvector1=intermedio-P(CONTROL_AMD)\r\nvector2=P(CONTROL_OMD)-intermedio\r\nvectorPerp=P(VARIABLEPUNTO6B)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(CONTROL_4,recta))\r\nvector3=intermedio1-P(CONTROL_AMD)\r\nvector4=P(CONTROL_OMD)-intermedio1\r\nvectorPerp1=CONTROL_4-intermedio1\r\nArco(P(CONTROL_AMD)+(0.911780217672724*vector1)+(0.989571451849438*vectorPerp),P(CONTROL_AMD)+(0.780667174377907*vector1)+(0.704334486263646*vectorPerp),P(CONTROL_AMD)+(0.658333228834444*vector1)+(0.850192731530063*vectorPerp),P(CONTROL_AMD)+(0.24586833065158*vector1)+(0.756437952224214*vectorPerp))\r\nArco(P(CONTROL_AMD)+(0.24586833065158*vector1)+(0.756437952224214*vectorPerp),P(CONTROL_AMD)+(0.669945790614306*vectorPerp),P(CONTROL_AMD)+(-0.0645281572421727*vector1)+(0.525293112986801*vectorPerp),P(CONTROL_AMD))\r\nArco(P(CONTROL_AMD),P(CONTROL_AMD)+(-0.263608053608713*vector3)+(0.282373295774063*vectorPerp1),P(CONTROL_AMD)+(0.0394624653800578*vector3)+(0.798254555103312*vectorPerp1),intermedio1+(0.0835215758475062*vector4)+(1.02473899449694*vectorPerp1))\r\nArco(intermedio1+(0.0835215758475062*vector4)+(1.02473899449694*vectorPerp1),intermedio1+(0.580373408674809*vector4)+(1.09766776438584*vectorPerp1),intermedio1+(0.940703504218697*vector4)+(0.904304069400893*vectorPerp1),intermedio1+(0.815767916975231*vector4)+(0.602118833911328*vectorPerp1))\r\nArco(intermedio1+(0.815767916975231*vector4)+(0.602118833911328*vectorPerp1),intermedio1+(0.7169167466933*vector4)+(0.278170393001765*vectorPerp1),intermedio1+(0.980271063469923*vector4)+(0.281791201702834*vectorPerp1),intermedio1+(1*vector4))\r\nArco(intermedio1+(1*vector4),intermedio+(0.969530199964444*vector2)+(0.252762126022486*vectorPerp),intermedio+(0.384123447907555*vector2)+(1.16636297438488*vectorPerp),P(CONTROL_AMD)+(0.911780217672724*vector1)+(0.989571451849438*vectorPerp))";
        /// <summary>
        /// CONTROL_AMI is 9 units above P(OMI), so vector = (0,9) and the axis points downward
        /// toward OMI. A6 sets vectorPerp through its projection onto the axis. The outline starts
        /// and ends at intermedio+0.3126*vector2+0.9893*vectorPerp, so it is closed.
        /// </summary>
        private const string MOLAR_SUPERIOR_IZQUIERDO = "CONTROL_AMI=P(OMI)+(0.0,-9.0)\r\nCONTROL_OMI=P(OMI)\r\nvector=P(CONTROL_OMI)-P(CONTROL_AMI)\r\nvectorPerp=Perp2(vector)\r\nCONTROL_3=P(CONTROL_AMI)+(0.765741088180113*vector)+(0.423977485928705*vectorPerp)\r\nrecta=Recta(P(CONTROL_AMI),P(CONTROL_OMI))\r\nintermedio=Intersecion(recta,RectaPerpP(P(A6),recta))\r\nvector1=intermedio-P(CONTROL_AMI)\r\nvector2=P(CONTROL_OMI)-intermedio\r\nvectorPerp=P(A6)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(CONTROL_3,recta))\r\nvector3=intermedio1-P(CONTROL_AMI)\r\nvector4=P(CONTROL_OMI)-intermedio1\r\nvectorPerp1=CONTROL_3-intermedio1\r\nArco(intermedio+(0.312619242300354*vector2)+(0.989296038753028*vectorPerp),P(CONTROL_AMI)+(0.712014881339896*vector1)+(1.10117791221189*vectorPerp),P(CONTROL_AMI)+(0.855050863233246*vector1)+(0.771473800286308*vectorPerp),P(CONTROL_AMI)+(0.400615335970661*vector1)+(0.952621364009023*vectorPerp))\r\nArco(P(CONTROL_AMI)+(0.400615335970661*vector1)+(0.952621364009023*vectorPerp),P(CONTROL_AMI)+(0.167112627885589*vector1)+(1.06097623631417*vectorPerp),P(CONTROL_AMI)+(-0.861758022052844*vector1)+(0.962924738660934*vectorPerp),P(CONTROL_AMI)+(-0.853880353128434*vector1)+(0.722639129501329*vectorPerp))\r\nArco(P(CONTROL_AMI)+(-0.853880353128434*vector1)+(0.722639129501329*vectorPerp),P(CONTROL_AMI)+(-0.84232558567823*vector1)+(0.406206543452832*vectorPerp),P(CONTROL_AMI)+(-0.0176526970875804*vector1)+(0.243217042176582*vectorPerp),P(CONTROL_AMI))\r\nArco(P(CONTROL_AMI),P(CONTROL_AMI)+(0.296703741741164*vectorPerp1),P(CONTROL_AMI)+(-0.984300923246535*vector3)+(0.429375644072339*vectorPerp1),P(CONTROL_AMI)+(-0.506274936180475*vector3)+(0.916600975310496*vectorPerp1))\r\nArco(P(CONTROL_AMI)+(-0.506274936180475*vector3)+(0.916600975310496*vectorPerp1),P(CONTROL_AMI)+(-0.0286150410470584*vector3)+(1.14493867150547*vectorPerp1),P(CONTROL_AMI)+(0.298734317162439*vector3)+(0.577996933242816*vectorPerp1),P(CONTROL_AMI)+(0.679306875188301*vector3)+(0.923911610206748*vectorPerp1))\r\nArco(P(CONTROL_AMI)+(0.679306875188301*vector3)+(0.923911610206748*vectorPerp1),intermedio1+(0.0577186686965448*vector4)+(1.17022702055281*vectorPerp1),intermedio1+(1.23329266031594*vector4)+(0.876303933147359*vectorPerp1),intermedio1+(1.43498373673928*vector4)+(0.508726985213247*vectorPerp1))\r\nArco(intermedio1+(1.43498373673928*vector4)+(0.508726985213247*vectorPerp1),intermedio1+(1.50576314795705*vector4)+(0.183137494563291*vectorPerp1),intermedio1+(0.945366087284289*vector4)+(0.194879856363537*vectorPerp1),intermedio+(1.01072045062233*vector2)+(0.0643800296898195*vectorPerp))\r\nArco(intermedio+(1.01072045062233*vector2)+(0.0643800296898195*vectorPerp),intermedio+(1.47420800906179*vector2)+(0.716843866354378*vectorPerp),intermedio+(1.01823180521767*vector2)+(0.713692098075439*vectorPerp),intermedio+(0.312619242300354*vector2)+(0.989296038753028*vectorPerp))";
        /// <summary>
        /// Mirror of the left upper molar on P(OMD), with Perp1 for the CONTROL_3 side and
        /// P(VARIABLEPUNTO6A) setting the crown width.
        /// </summary>
        private const string MOLAR_SUPERIOR_DERECHO = "CONTROL_AMD=P(OMD)+(0.0,-9.0)\r\nCONTROL_OMD=P(OMD)\r\nvector=P(CONTROL_OMD)-P(CONTROL_AMD)\r\nvectorPerp=Perp1(vector)\r\nCONTROL_3=P(CONTROL_AMD)+(0.765741088180113*vector)+(0.423977485928705*vectorPerp)\r\nrecta=Recta(P(CONTROL_AMD),P(CONTROL_OMD))\r\nintermedio=Intersecion(recta,RectaPerpP(P(VARIABLEPUNTO6A),recta))\r\nvector1=intermedio-P(CONTROL_AMD)\r\nvector2=P(CONTROL_OMD)-intermedio\r\nvectorPerp=P(VARIABLEPUNTO6A)-intermedio\r\nintermedio1=Intersecion(recta,RectaPerpP(CONTROL_3,recta))\r\nvector3=intermedio1-P(CONTROL_AMD)\r\nvector4=P(CONTROL_OMD)-intermedio1\r\nvectorPerp1=CONTROL_3-intermedio1\r\nArco(intermedio+(0.312619242300354*vector2)+(0.989296038753028*vectorPerp),P(CONTROL_AMD)+(0.712014881339896*vector1)+(1.10117791221189*vectorPerp),P(CONTROL_AMD)+(0.855050863233246*vector1)+(0.771473800286308*vectorPerp),P(CONTROL_AMD)+(0.400615335970661*vector1)+(0.952621364009023*vectorPerp))\r\nArco(P(CONTROL_AMD)+(0.400615335970661*vector1)+(0.952621364009023*vectorPerp),P(CONTROL_AMD)+(0.167112627885589*vector1)+(1.06097623631417*vectorPerp),P(CONTROL_AMD)+(-0.861758022052844*vector1)+(0.962924738660934*vectorPerp),P(CONTROL_AMD)+(-0.853880353128434*vector1)+(0.722639129501329*vectorPerp))\r\nArco(P(CONTROL_AMD)+(-0.853880353128434*vector1)+(0.722639129501329*vectorPerp),P(CONTROL_AMD)+(-0.84232558567823*vector1)+(0.406206543452832*vectorPerp),P(CONTROL_AMD)+(-0.0176526970875804*vector1)+(0.243217042176582*vectorPerp),P(CONTROL_AMD))\r\nArco(P(CONTROL_AMD),P(CONTROL_AMD)+(0.296703741741164*vectorPerp1),P(CONTROL_AMD)+(-0.984300923246535*vector3)+(0.429375644072339*vectorPerp1),P(CONTROL_AMD)+(-0.506274936180475*vector3)+(0.916600975310496*vectorPerp1))\r\nArco(P(CONTROL_AMD)+(-0.506274936180475*vector3)+(0.916600975310496*vectorPerp1),P(CONTROL_AMD)+(-0.0286150410470584*vector3)+(1.14493867150547*vectorPerp1),P(CONTROL_AMD)+(0.298734317162439*vector3)+(0.577996933242816*vectorPerp1),P(CONTROL_AMD)+(0.679306875188301*vector3)+(0.923911610206748*vectorPerp1))\r\nArco(P(CONTROL_AMD)+(0.679306875188301*vector3)+(0.923911610206748*vectorPerp1),intermedio1+(0.0577186686965448*vector4)+(1.17022702055281*vectorPerp1),intermedio1+(1.23329266031594*vector4)+(0.876303933147359*vectorPerp1),intermedio1+(1.43498373673928*vector4)+(0.508726985213247*vectorPerp1))\r\nArco(intermedio1+(1.43498373673928*vector4)+(0.508726985213247*vectorPerp1),intermedio1+(1.50576314795705*vector4)+(0.183137494563291*vectorPerp1),intermedio1+(0.945366087284289*vector4)+(0.194879856363537*vectorPerp1),intermedio+(1.01072045062233*vector2)+(0.0643800296898195*vectorPerp))\r\nArco(intermedio+(1.01072045062233*vector2)+(0.0643800296898195*vectorPerp),intermedio+(1.47420800906179*vector2)+(0.716843866354378*vectorPerp),intermedio+(1.01823180521767*vector2)+(0.713692098075439*vectorPerp),intermedio+(0.312619242300354*vector2)+(0.989296038753028*vectorPerp))";
        /// <summary>
        /// The outline has three sides: CONTROL_1 to P(NC), P(NC) to CONTROL_2 (30 units above and
        /// 2 units left of ANS), and CONTROL_2 back to CONTROL_1. Before each side, vector and perp
        /// are recomputed from that side's endpoints, and every control point subtracts a multiple
        /// of perp, so each side bows the same way relative to its direction. The final arc ends on
        /// CONTROL_1, closing the shape.
        /// </summary>
        private const string NASAL_DERECHO = "CONTROL_1=P(ANS)\r\nCONTROL_2=P(ANS)+(-2.0, -30.0)\r\nCONTROL_1=P(ANS)-(1.0, 0.0)\r\nvector=P(NC)-CONTROL_1\r\nperp=Perp2(vector)\r\nArco(CONTROL_1,CONTROL_1+(0.088*vector)-(0.28*perp),CONTROL_1+(0.518*vector)-(0.204*perp),CONTROL_1+(0.7616*vector)-(0.28*perp))\r\nArco(CONTROL_1+(0.7616*vector)-(0.28*perp),CONTROL_1+(0.89*vector)-(0.25*perp),CONTROL_1+(0.988*vector)-(0.14*perp),P(NC))\r\nvector=CONTROL_2-P(NC)\r\nperp=Perp2(vector)\r\nArco(P(NC),P(NC)+(0.314*vector)-(0.017*perp),P(NC)+(0.629*vector)-(0.0728*perp),P(NC)+(0.94*vector)-(0.036*perp))\r\nArco(P(NC)+(0.94*vector)-(0.036*perp),P(NC)+(0.97*vector)-(0.028*perp),P(NC)+(0.993*vector)-(0.01*perp),CONTROL_2)\r\nvector=CONTROL_1-CONTROL_2\r\nperp=Perp2(vector)\r\nArco(CONTROL_2,CONTROL_2+(0.015*vector)-(0.079*perp),CONTROL_2+(0.09*vector)-(0.039*perp),CONTROL_2+(0.14*vector)-(0.055*perp))\r\nArco(CONTROL_2+(0.14*vector)-(0.055*perp),CONTROL_2+(0.36*vector)-(0.026*perp),CONTROL_2+(0.59*vector),CONTROL_2+(0.81*vector)-(0.024*perp))\r\nArco(CONTROL_2+(0.81*vector)-(0.024*perp),CONTROL_2+(0.87*vector)-(0.02*perp),CONTROL_2+(0.93*vector)-(0.02*perp),CONTROL_1)";
        /// <summary>
        /// Mirror of the right nasal outline: CONTROL_2 is offset +2 in x, CONTROL_1 sits one unit
        /// right of ANS, the middle vertex is P(CN), and Perp1 replaces Perp2 so the sides bow
        /// outward on this side.
        /// </summary>
        private const string NASAL_IZQUIERDO = "CONTROL_1=P(ANS)\r\nCONTROL_2=P(ANS)+(2.0, -30.0)\r\nCONTROL_1=P(ANS)-(-1.0, 0.0)\r\nvector=P(CN)-CONTROL_1\r\nperp=Perp1(vector)\r\nArco(CONTROL_1,CONTROL_1+(0.088*vector)-(0.28*perp),CONTROL_1+(0.518*vector)-(0.204*perp),CONTROL_1+(0.7616*vector)-(0.28*perp))\r\nArco(CONTROL_1+(0.7616*vector)-(0.28*perp),CONTROL_1+(0.89*vector)-(0.25*perp),CONTROL_1+(0.988*vector)-(0.14*perp),P(CN))\r\nvector=CONTROL_2-P(CN)\r\nperp=Perp1(vector)\r\nArco(P(CN),P(CN)+(0.314*vector)-(0.017*perp),P(CN)+(0.629*vector)-(0.0728*perp),P(CN)+(0.94*vector)-(0.036*perp))\r\nArco(P(CN)+(0.94*vector)-(0.036*perp),P(CN)+(0.97*vector)-(0.028*perp),P(CN)+(0.993*vector)-(0.01*perp),CONTROL_2)\r\nvector=CONTROL_1-CONTROL_2\r\nperp=Perp1(vector)\r\nArco(CONTROL_2,CONTROL_2+(0.015*vector)-(0.079*perp),CONTROL_2+(0.09*vector)-(0.039*perp),CONTROL_2+(0.14*vector)-(0.055*perp))\r\nArco(CONTROL_2+(0.14*vector)-(0.055*perp),CONTROL_2+(0.36*vector)-(0.026*perp),CONTROL_2+(0.59*vector),CONTROL_2+(0.81*vector)-(0.024*perp))\r\nArco(CONTROL_2+(0.81*vector)-(0.024*perp),CONTROL_2+(0.87*vector)-(0.02*perp),CONTROL_2+(0.93*vector)-(0.02*perp),CONTROL_1)";
        /// <summary>
        /// vector is fixed at (22.4,0), so the orbit is a fixed-size outline anchored at P(ZR) and
        /// extending to the right. With the 1.00081 weight, the far tip lands about 22.418 units
        /// from ZR. Five arcs go around and return exactly to P(ZR).
        /// </summary>
        private const string ORBITA_DERECHA = "CONTROL_0=P(ZR)+(22.4,0.0)\r\nvector=CONTROL_0-P(ZR)\r\nvectorPerp=Perp1(vector)\r\nArco(P(ZR),P(ZR)+(0.0153526788793101*vector)+(0.198239103448276*vectorPerp),P(ZR)+(0.0175078512931034*vector)+(0.203627034482759*vectorPerp),P(ZR)+(0.194889879310345*vector)+(0.298726760775862*vectorPerp))\r\nArco(P(ZR)+(0.194889879310345*vector)+(0.298726760775862*vectorPerp),P(ZR)+(0.742757327586207*vector)+(0.549974568965517*vectorPerp),P(ZR)+(0.974722017241379*vector)+(0.233504543103448*vectorPerp),P(ZR)+(1.00081100215517*vector))\r\nArco(P(ZR)+(1.00081100215517*vector),P(ZR)+(0.995139385775862*vector)+(-0.0937413793103448*vectorPerp),P(ZR)+(0.967348943965517*vector)+(-0.253677952586207*vectorPerp),P(ZR)+(0.899291034482759*vector)+(-0.341586163793103*vectorPerp))\r\nArco(P(ZR)+(0.899291034482759*vector)+(-0.341586163793103*vectorPerp),P(ZR)+(0.769980581896552*vector)+(-0.516835732758621*vectorPerp),P(ZR)+(0.383183857758621*vector)+(-0.562775043103448*vectorPerp),P(ZR)+(0.202829995689655*vector)+(-0.454449323275862*vectorPerp))\r\nArco(P(ZR)+(0.202829995689655*vector)+(-0.454449323275862*vectorPerp),P(ZR)+(0.124563198275862*vector)+(-0.419853066810345*vectorPerp),P(ZR)+(0.0219089331896552*vector)+(-0.174843917025862*vectorPerp),P(ZR))";
        /// <summary>
        /// Same weights as the right orbit with vector (-22.4,0) and Perp2, so the outline extends
        /// left from P(ZL) and is mirrored rather than rotated.
        /// </summary>
        private const string ORBITA_IZQUIERDA = "CONTROL_0=P(ZL)+(-22.4,0.0)\r\nvector=CONTROL_0-P(ZL)\r\nvectorPerp=Perp2(vector)\r\nArco(P(ZL),P(ZL)+(0.0153526788793101*vector)+(0.198239103448276*vectorPerp),P(ZL)+(0.0175078512931034*vector)+(0.203627034482759*vectorPerp),P(ZL)+(0.194889879310345*vector)+(0.298726760775862*vectorPerp))\r\nArco(P(ZL)+(0.194889879310345*vector)+(0.298726760775862*vectorPerp),P(ZL)+(0.742757327586207*vector)+(0.549974568965517*vectorPerp),P(ZL)+(0.974722017241379*vector)+(0.233504543103448*vectorPerp),P(ZL)+(1.00081100215517*vector))\r\nArco(P(ZL)+(1.00081100215517*vector),P(ZL)+(0.995139385775862*vector)+(-0.0937413793103448*vectorPerp),P(ZL)+(0.967348943965517*vector)+(-0.253677952586207*vectorPerp),P(ZL)+(0.899291034482759*vector)+(-0.341586163793103*vectorPerp))\r\nArco(P(ZL)+(0.899291034482759*vector)+(-0.341586163793103*vectorPerp),P(ZL)+(0.769980581896552*vector)+(-0.516835732758621*vectorPerp),P(ZL)+(0.383183857758621*vector)+(-0.562775043103448*vectorPerp),P(ZL)+(0.202829995689655*vector)+(-0.454449323275862*vectorPerp))\r\nArco(P(ZL)+(0.202829995689655*vector)+(-0.454449323275862*vectorPerp),P(ZL)+(0.124563198275862*vector)+(-0.419853066810345*vectorPerp),P(ZL)+(0.0219089331896552*vector)+(-0.174843917025862*vectorPerp),P(ZL))";
        /// <summary>
        /// Fixed offsets around P(JR): an arc rising into JR, a straight segment down-right, and a
        /// longer arc sweeping back to the left.
        /// </summary>
        private const string PROCESO_YUGAL_DERECHO = "Arco(P(JR)+(-0.07908737,-3.665116),P(JR)+(-0.1011013,-2.365921),P(JR)+(0.01439578,-1.078156),P(JR))\r\nLinea(JR,P(JR)+(0.613937,2.339535))\r\nArco(P(JR)+(0.613937,2.339535),P(JR)+(0.1627737,0.1860465),P(JR)+(-0.3953659,-2.232558),P(JR)+(-3.590715,-2.404652))";
        /// <summary>
        /// Mirror of the right jugal outline around P(JL), with every x offset negated.
        /// </summary>
        private const string PROCESO_YUGAL_IZQUIERDO = "Arco(P(JL)+(0.07908737,-3.665116),P(JL)+(0.1011013,-2.365921),P(JL)+(-0.01439578,-1.078156),P(JL))\r\nLinea(JL,P(JL)+(-0.613937,2.339535))\r\nArco(P(JL)+(-0.613937,2.339535),P(JL)+(-0.1627737,0.1860465),P(JL)+(0.3953659,-2.232558),P(JL)+(3.590715,-2.404652))";
        /// <summary>
        /// Only assigns a variable and contains no Linea, Arco or Elipse call. A structure that
        /// receives it therefore produces no geometry from its script.
        /// </summary>
        private const string SCRIPT_FAKE = "FactorEscala=0.75";

        /// <summary>
        /// Guid strings that identify each structure. Script and GetDependants compare them with
        /// Guid.ToString(), which gives lowercase hyphenated text, so these must stay lowercase in
        /// that format or no case will match. Guids absent from both switches (such as
        /// SINFISISGUID) fall back to the stored script and get no point dependencies.
        /// </summary>
        public const string SINFISISGUID = "866bec2d-fbdc-47bb-86fd-732135162967";
        public const string MAXILARGUID = "c2e1d5d0-2ff1-49d5-b908-e73a75d535c5";
        public const string MANDIBULAGUID = "30bbb9aa-c0bb-42a7-9b40-3b34ca781469";
        public const string PERFIL_INFERIORGUID = "c3e4c710-fea2-4960-abfc-79c024bafef5";
        public const string PERFIL_SUPERIORGUID = "cbeaed12-e135-4906-9101-96792a2eefdc";
        public const string FOSAGUID = "a4a67368-d6dd-4b4c-88fa-ff1dc7242f9e";
        public const string ORBITALGUID = "ca86c204-521d-49dd-a4d2-f5fe19b0589d";
        public const string NASIONGUID = "177a1c6f-0404-446d-af7b-4650e87b8b3d";
        public const string INCISIVO_SUPERIORGUID = "208d40d5-b0f1-4d10-ad91-5a572a456adb";
        public const string SILLA_TURCAGUID = "5ffa4e2c-8f7c-4880-8a51-268a88f68377";
        public const string BASE_ESFENOIDESGUID = "c7e50c8d-5e7b-483b-97c4-63c03ff7a794";
        public const string MOLAR_INFERIORGUID = "54fad58b-9a96-4612-ab67-f9e845b2726c";
        public const string MOLAR_SUPERIORGUID = "9a184913-7f57-4422-b8f0-0f9d1bc91a8a";
        public const string INCISIVO_INFERIORGUID = "399626bc-7297-4640-8224-880aa17311d9";
        public const string ORBITA_IZQUIERDAGUID = "3f98acf4-1625-4d8b-82aa-641826642aae";
        public const string ORBITA_DERECHAGUID = "a2454548-3b97-428f-a97f-c81ff15c5346";
        public const string CRESTA_DE_GALLIGUID = "78f1e845-508f-438f-8f46-9e51cdd8c5b2";
        public const string PROCESO_YUGAL_DERECHOGUID = "b0eda496-8f5f-4f6a-88ca-cd979f5cb7bd";
        public const string PROCESO_YUGAL_IZQUIERDOGUID = "edb48919-bac7-45a8-892e-5989d75bba00";
        public const string NASAL_DERECHOGUID = "ed23cc62-9a1c-4358-8c3c-3d318b25c3a8";
        public const string NASAL_IZQUIERDOGUID = "bca2b015-416a-416a-8901-cb409be3de41";
        public const string MOLAR_SUPERIOR_DERECHOGUID = "176941e9-5f13-445d-97d9-77ed1f1d65ab";
        public const string MOLAR_INFERIOR_DERECHOGUID = "05691fd0-accd-4aeb-aa10-91a3777c80a9";
        public const string MOLAR_SUPERIOR_IZQUIERDOGUID = "08eb8b22-8654-4935-9506-f94a1e272fca";
        public const string MOLAR_INFERIOR_IZQUIERDOGUID = "a24820e2-80dd-47f8-b7f2-064fb40b1118";
        public const string CANINO_IZQUIERDOGUID = "39e2bc77-4b8e-4710-85a2-3d58c0f994b5";
        public const string CANINO_DERECHOGUID = "c1305c48-5afe-4fe5-a3cf-0d346c73179d";
        public const string INCISIVO_SUPERIOR_DERECHOGUID = "7ebf5e71-f286-49f6-8fdf-daa21bff05f8";
        public const string INCISIVO_SUPERIOR_IZQUIERDOGUID = "553ee417-bad6-41a8-9650-3c8ebaf1e5c0";
        public const string INCISIVO_INFERIOR_DERECHOGUID = "38b4c245-c231-4830-a24b-ae7700f9005e";
        public const string INCISIVO_INFERIOR_IZQUIERDOGUID = "9b3ce751-a831-4bed-aec3-b4dec3740317";
        public const string PORIONGUID = "e2b83be0-e4a4-4d49-88e3-75fe67a55557";
        /// <summary>
        /// Guids of the four static structures built below. Script maps all four to SCRIPT_FAKE,
        /// and GetDependants has no case for them, so their point links come only from
        /// AssociatedPointToDiscard.
        /// </summary>
        public const string CANINO_SUPERIOR_GUID = "644cfb53-c1f6-4c44-b6e6-e27d7991a7f0";
        public const string CANINO_INFERIOR_GUID = "03de748b-b610-4d6c-813a-32a379c63740";
        public const string PREMOLAR_SUPERIOR_GUID = "0881f329-0dda-4621-bcc0-03f98d95fb33";
        public const string PREMOLAR_INFERIOR_GUID = "0e392749-16ec-4fae-a5e6-e0e630f47660";


        #endregion

        #region Miembros privados

        private NewStructureType _newStructureType;
        /// <summary>
        /// Backing value for Script. The getter returns it only when the Guid matches none of the
        /// switch cases; it starts as an empty string rather than null.
        /// </summary>
        private string _script = "";
        /// <summary>
        /// When set to false through IsDiscardable, the discard list is emptied.
        /// </summary>
        private bool _isDiscardable = false;
        /// <summary>
        /// Static, so one loaded image is shared by every instance and subclass.
        /// </summary>
        protected static BitmapSource _icon;
        /// <summary>
        /// Created with the instance and never replaced, so callers holding the list returned by
        /// AssociatedPointToDiscard always see later changes.
        /// </summary>
        private List<NewDistinctivePoint> _associatedPointToDiscard = new List<NewDistinctivePoint>();
        public int Order;
        private PointCollection _samplePointCollection;
        public Dictionary<string, Point> _sampleControlPoints;

        #endregion

        #region Estructuras

        /// <summary>
        /// Process-wide instance shared by every report. AddCaninosYPremolares overwrites its
        /// GuidProjection per report and appends to its discard list, so that list keeps points
        /// from earlier calls. The constructor's default name is replaced here by the object
        /// initializer, and IsDiscardable=true leaves the list intact.
        /// </summary>
        public static NewStructure CANINO_SUPERIOR = new NewStructure()
        {
            Name = "CANINO SUPERIOR",
            Guid = new Guid(NewStructure.CANINO_SUPERIOR_GUID),
            IsDiscardable = true
        };

        /// <summary>
        /// Counterpart of CANINO_SUPERIOR for points named CANINO without SUPERIOR; it is handled
        /// the same way.
        /// </summary>
        public static NewStructure CANINO_INFERIOR = new NewStructure()
        {
            Name = "CANINO INFERIOR",
            Guid = new Guid(NewStructure.CANINO_INFERIOR_GUID),
            IsDiscardable = true
        };

        /// <summary>
        /// Counterpart for points named PREMOLAR without INFERIOR.
        /// </summary>
        public static NewStructure PREMOLAR_SUPERIOR = new NewStructure()
        {
            Name = "PREMOLAR SUPERIOR",
            Guid = new Guid(NewStructure.PREMOLAR_SUPERIOR_GUID),
            IsDiscardable = true
        };

        /// <summary>
        /// Counterpart for points named PREMOLAR without SUPERIOR.
        /// </summary>
        public static NewStructure PREMOLAR_INFERIOR = new NewStructure()
        {
            Name = "PREMOLAR INFERIOR",
            Guid = new Guid(NewStructure.PREMOLAR_INFERIOR_GUID),
            IsDiscardable = true
        };

        #endregion

        #region Métodos

        // Algunas estructuras del taxonomy 5.0 (y 5.1) requieren tratamiento especial a la hora de añadirlas al informe, ya que dependen
        // de la existencia de ciertos puntos en la cefalometría (ya agregados).
        internal static void AddCaninosYPremolares(Report report)
        {
            // Nothing is added unless the report has a first cephalometry with a first sketch,
            // because every insertion below goes into Cephalometries[0].Sketches[0]. The ||
            // short-circuits, so Sketches is read only when a cephalometry exists.
            if (!report.Cephalometries.Any() || !report.Cephalometries[0].Sketches.Any()) { return; }

            // All distinctive points the report depends on. The four queries below are deferred,
            // so each is re-evaluated over this result every time Any, Except or AddRange
            // enumerates it.
            var points = report.GetDependants<NewDistinctivePoint>();
            // Chooses a group by name substring. "CANINO SUPERIOR X" lands only in the upper
            // group, "CANINO INFERIOR X" only in the lower group, and a name with CANINO but
            // neither word lands in both. A name containing both words lands in neither.
            var caninoSuperiorPoints = points.Where(dp => dp.Name.Contains("CANINO") && !dp.Name.Contains("INFERIOR"));
            var caninoInferiorPoints = points.Where(dp => dp.Name.Contains("CANINO") && !dp.Name.Contains("SUPERIOR"));
            var premSuperiorPoints = points.Where(dp => dp.Name.Contains("PREMOLAR") && !dp.Name.Contains("INFERIOR"));
            var premInferiorPoints = points.Where(dp => dp.Name.Contains("PREMOLAR") && !dp.Name.Contains("SUPERIOR"));

            // Each of the four blocks follows the same steps: do nothing when no matching point
            // exists, insert the structure once, then record its points.
            if (caninoSuperiorPoints.Any())
            {
                // Tests whether the report already depends on the shared instance. This makes
                // repeated calls idempotent, so the structure is drawn on the first sketch at most
                // once per report.
                if (!report.GetDependants<NewStructure>().Contains(CANINO_SUPERIOR))
                {
                    // Takes the report's projection before insertion. The shared instance keeps
                    // this value until the next report that needs it overwrites it.
                    CANINO_SUPERIOR.GuidProjection = report.GuidProjection;
                    // Wraps the shared instance in a new StructureDraw, so several reports can
                    // draw the same NewStructure object.
                    report.Cephalometries[0].Sketches[0].Children.Add(new StructureDraw(CANINO_SUPERIOR));
                }
                // Except drops points already recorded and also removes duplicates within the new
                // set. Calling this twice with the same points adds nothing the second time, for
                // example {p1,p2} then {p1,p2,p3} leaves [p1,p2,p3]. This runs even when the
                // structure was already present, so new points still get linked.
                CANINO_SUPERIOR.AssociatedPointToDiscard.AddRange(caninoSuperiorPoints.Except(CANINO_SUPERIOR.AssociatedPointToDiscard));
            }

            if (caninoInferiorPoints.Any())
            {
                if (!report.GetDependants<NewStructure>().Contains(CANINO_INFERIOR))
                {
                    CANINO_INFERIOR.GuidProjection = report.GuidProjection;
                    report.Cephalometries[0].Sketches[0].Children.Add(new StructureDraw(CANINO_INFERIOR));
                }
                CANINO_INFERIOR.AssociatedPointToDiscard.AddRange(caninoInferiorPoints.Except(CANINO_INFERIOR.AssociatedPointToDiscard));
            }

            if (premSuperiorPoints.Any())
            {
                if (!report.GetDependants<NewStructure>().Contains(PREMOLAR_SUPERIOR))
                {
                    PREMOLAR_SUPERIOR.GuidProjection = report.GuidProjection;
                    report.Cephalometries[0].Sketches[0].Children.Add(new StructureDraw(PREMOLAR_SUPERIOR));
                }
                PREMOLAR_SUPERIOR.AssociatedPointToDiscard.AddRange(premSuperiorPoints.Except(PREMOLAR_SUPERIOR.AssociatedPointToDiscard));
            }

            if (premInferiorPoints.Any())
            {
                if (!report.GetDependants<NewStructure>().Contains(PREMOLAR_INFERIOR))
                {
                    PREMOLAR_INFERIOR.GuidProjection = report.GuidProjection;
                    report.Cephalometries[0].Sketches[0].Children.Add(new StructureDraw(PREMOLAR_INFERIOR));
                }
                PREMOLAR_INFERIOR.AssociatedPointToDiscard.AddRange(premInferiorPoints.Except(PREMOLAR_INFERIOR.AssociatedPointToDiscard));
            }

        }

        #endregion

        #region Constructores

        /// <summary>
        /// Chains to the projection constructor with no owner projection. The resulting instance
        /// has a null GuidProjection until one is assigned, which GetDependants needs before it
        /// looks up points.
        /// </summary>
        public NewStructure() : this(null) { }

        public NewStructure(Guid? ownerProjection)
            : base(ownerProjection)
        {
            // Default display name and clone flag. Object initializers such as those on the static
            // instances run afterwards and replace the name.
            Name = "Nueva estrucutura";
            IsCloned = false;
        }
        #endregion

        #region Propiedades

        public NewStructureType NewStructureType
        {
            get { return _newStructureType; }
            set
            {
                if (ReadOnly)
                {
                }
                _newStructureType = value;
            }
        }

        /// <summary>
        /// The Guid decides the script: for any Guid in the switch the stored value is ignored and
        /// the constant is returned. A structure with NASIONGUID whose Script was set to something
        /// else still returns SCRIPTNASION.
        /// </summary>
        public string Script
        {
            get
            {
                string toReturn = _script;
                // Compared as text against the lowercase constants. A Guid not listed keeps
                // toReturn as _script, which is the only case where the setter's value is visible.
                switch (Guid.ToString())
                {
                    case NewStructure.NASIONGUID:
                        toReturn = SCRIPTNASION;
                        break;
                    case NewStructure.SILLA_TURCAGUID:
                        toReturn = SCRIPTSILLA_TURCA;
                        break;
                    case NewStructure.BASE_ESFENOIDESGUID:
                        toReturn = SCRIPTBASE_ESFENOIDES;
                        break;
                    case NewStructure.ORBITALGUID:
                        toReturn = SCRIPTORBITAL;
                        break;
                    case NewStructure.PORIONGUID:
                        toReturn = SCRIPTPORION;
                        break;
                    case NewStructure.MOLAR_SUPERIORGUID:
                        toReturn = MOLAR_SUPERIOR;
                        break;
                    case NewStructure.MOLAR_INFERIORGUID:
                        toReturn = MOLAR_INFERIOR;
                        break;
                    case NewStructure.INCISIVO_SUPERIORGUID:
                        toReturn = INCISIVO_SUPERIOR;
                        break;
                    case NewStructure.INCISIVO_INFERIORGUID:
                        toReturn = INCISIVO_INFERIOR;
                        break;
                    case NewStructure.CANINO_DERECHOGUID:
                        toReturn = CANINO_DERECHO;
                        break;
                    case NewStructure.CANINO_IZQUIERDOGUID:
                        toReturn = CANINO_IZQUIERDO;
                        break;
                    case NewStructure.CRESTA_DE_GALLIGUID:
                        toReturn = CRESTA_GALLI;
                        break;
                    case NewStructure.INCISIVO_INFERIOR_DERECHOGUID:
                        toReturn = INCISIVO_INFERIOR_DERECHO;
                        break;
                    case NewStructure.INCISIVO_INFERIOR_IZQUIERDOGUID:
                        toReturn = INCISIVO_INFERIOR_IZQUIERDO;
                        break;
                    case NewStructure.INCISIVO_SUPERIOR_DERECHOGUID:
                        toReturn = INCISIVO_SUPERIOR_DERECHO;
                        break;
                    case NewStructure.INCISIVO_SUPERIOR_IZQUIERDOGUID:
                        toReturn = INCISIVO_SUPERIOR_IZQUIERDO;
                        break;
                    case NewStructure.MOLAR_INFERIOR_DERECHOGUID:
                        toReturn = MOLAR_INFERIOR_DERECHO;
                        break;
                    case NewStructure.MOLAR_INFERIOR_IZQUIERDOGUID:
                        toReturn = MOLAR_INFERIOR_IZQUIERDO;
                        break;
                    case NewStructure.MOLAR_SUPERIOR_DERECHOGUID:
                        toReturn = MOLAR_SUPERIOR_DERECHO;
                        break;
                    case NewStructure.MOLAR_SUPERIOR_IZQUIERDOGUID:
                        toReturn = MOLAR_SUPERIOR_IZQUIERDO;
                        break;
                    case NewStructure.NASAL_DERECHOGUID:
                        toReturn = NASAL_DERECHO;
                        break;
                    case NewStructure.NASAL_IZQUIERDOGUID:
                        toReturn = NASAL_IZQUIERDO;
                        break;
                    case NewStructure.ORBITA_DERECHAGUID:
                        toReturn = ORBITA_DERECHA;
                        break;
                    case NewStructure.ORBITA_IZQUIERDAGUID:
                        toReturn = ORBITA_IZQUIERDA;
                        break;
                    case NewStructure.PROCESO_YUGAL_DERECHOGUID:
                        toReturn = PROCESO_YUGAL_DERECHO;
                        break;
                    case NewStructure.PROCESO_YUGAL_IZQUIERDOGUID:
                        toReturn = PROCESO_YUGAL_IZQUIERDO;
                        break;
                    // The four canine and premolar structures share a script that draws nothing,
                    // so the tracing shows no outline for them from their own script.
                    case NewStructure.PREMOLAR_SUPERIOR_GUID:
                    case NewStructure.PREMOLAR_INFERIOR_GUID:
                    case NewStructure.CANINO_SUPERIOR_GUID:
                    case NewStructure.CANINO_INFERIOR_GUID:
                        toReturn = SCRIPT_FAKE;
                        break;
                }
                return toReturn;
            }
            set
            {
                if (ReadOnly)
                {
                }
                // Always stored, but read back only for Guids outside the getter's switch.
                _script = value;
            }
        }

        /// <summary>
        /// Clearing the flag also clears AssociatedPointToDiscard. Setting it back to true does not
        /// restore the points; AddCaninosYPremolares refills them only on its next run.
        /// </summary>
        public bool IsDiscardable
        {
            get { return _isDiscardable; }
            set
            {
                _isDiscardable = value;
                if (!_isDiscardable)
                {
                    AssociatedPointToDiscard.Clear();
                }
            }
        }
        /// <summary>
        /// Returns the live list, not a copy. Callers append directly, as AddCaninosYPremolares
        /// does, and changes are shared by everyone holding the instance.
        /// </summary>
        public List<NewDistinctivePoint> AssociatedPointToDiscard { get { return _associatedPointToDiscard; } }

        public override BitmapSource Icon
        {
            get
            {
                BitmapSource toReturn = _icon;
                // Loads the image on first access and caches it in the static field. Every later
                // call, from any instance, returns the same object.
                if (_icon == null)
                {
                    // Pack URI pointing at a resource embedded in the named assembly. If the
                    // resource is missing, the BitmapImage constructor fails when the icon is
                    // first requested.
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEstructura.png", UriKind.RelativeOrAbsolute));
                    toReturn = _icon;
                }
                return toReturn;
            }
        }

        /// <summary>
        /// Stores whatever collection is assigned, without copying.
        /// </summary>
        public PointCollection SamplePointCollection
        {
            get { return _samplePointCollection; }
            set
            {
                if (ReadOnly)
                {
                }
                _samplePointCollection = value;
            }
        }

        public Dictionary<string, Point> SampleControlPoints
        {
            get { return _sampleControlPoints; }
            set
            {
                if (ReadOnly)
                {
                }
                _sampleControlPoints = value;
            }
        }

        #endregion
        #region Miembros públicos

        /// <summary>
        /// Walks this structure as part of a dependency search shared by the caller.
        /// elementosExaminados marks visited elements so a repeated visit returns immediately, and
        /// elementosTExaminados collects the results of type T. Landmark points are added directly
        /// from the Guid switch rather than by recursing into them.
        /// </summary>
        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // A structure reached twice through different paths contributes its points only once.
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                // The structure adds itself when the requested type is a NewStructure or one of
                // its bases.
                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }
                Type type = typeof(NewDistinctivePoint);
                Type tipoT = typeof(T);
                // Point lookup runs only when Script is non-null and the type check on T passes,
                // which includes T being exactly NewDistinctivePoint. For other T only the
                // structure itself can be collected.
                if (Script != null && (tipoT.IsInstanceOfType(type) || tipoT == type))
                {
                    // Local list of this structure's points, filled by the Guid switch. Every case
                    // indexes AllPoints by GuidProjection.Value, so a structure reaching this
                    // switch needs a projection; .Value on an empty Guid? throws.
                    List<NewDistinctivePoint> listaDps = new List<NewDistinctivePoint>();
                    // Each case either takes the first point with one Guid (FirstOrDefault, which
                    // can add null) or every point matching one of several Guids (Where, which
                    // adds zero or more). Guids outside the switch leave the list empty.
                    switch (Guid.ToString())
                    {
                        case NewStructure.NASIONGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "7004f593-ac8a-4769-af39-a9a810e08a92"));
                            break;
                        case NewStructure.SILLA_TURCAGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "85f48e56-aca6-45bb-917e-cd4282d28449"));
                            break;
                        case NewStructure.BASE_ESFENOIDESGUID:
                            // Three landmark Guids. The third also appears in the SILLA_TURCA
                            // case, so both structures can report the same point; the check before
                            // adding keeps it once in the result.
                            listaDps.AddRange(NewDistinctivePoint.AllPoints[GuidProjection.Value].Where(e => e.Guid.ToString() == "1c23e108-d1d4-4448-bd51-562870190277" || e.Guid.ToString() == "b4528e77-2ba8-4123-a6d6-3da604aafa96" || e.Guid.ToString() == "85f48e56-aca6-45bb-917e-cd4282d28449"));
                            break;
                        case NewStructure.ORBITALGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "93747395-e842-45ed-a2d8-d540c2db0ebc"));
                            break;
                        case NewStructure.PORIONGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "1db33cfc-df8b-4760-ad68-6ea876c5dea2"));
                            break;
                        case NewStructure.MOLAR_SUPERIORGUID:
                            // Upper molar shares two of its three Guids with the lower molar case,
                            // because both scripts read the same two occlusal landmarks.
                            listaDps.AddRange(NewDistinctivePoint.AllPoints[GuidProjection.Value].Where(e => e.Guid.ToString() == "c16d0836-76f3-459f-a72a-3101f9f47205" || e.Guid.ToString() == "965bf0ae-33f9-49e8-908c-76e7dc163216" || e.Guid.ToString() == "61e20fc1-21d4-40dd-be45-2ef50a27476c"));
                            break;
                        case NewStructure.MOLAR_INFERIORGUID:
                            listaDps.AddRange(NewDistinctivePoint.AllPoints[GuidProjection.Value].Where(e => e.Guid.ToString() == "be38042a-9c04-43f1-8f45-f86c41772aa8" || e.Guid.ToString() == "965bf0ae-33f9-49e8-908c-76e7dc163216" || e.Guid.ToString() == "61e20fc1-21d4-40dd-be45-2ef50a27476c"));
                            break;
                        case NewStructure.INCISIVO_SUPERIORGUID:
                            listaDps.AddRange(NewDistinctivePoint.AllPoints[GuidProjection.Value].Where(e => e.Guid.ToString() == "52c4ed1d-2772-4a3e-82f3-6f82ebc99586" || e.Guid.ToString() == "9cb37e17-e0b8-41b5-a766-1496b1e8efd7" || e.Guid.ToString() == "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd"));
                            break;
                        case NewStructure.INCISIVO_INFERIORGUID:
                            listaDps.AddRange(NewDistinctivePoint.AllPoints[GuidProjection.Value].Where(e => e.Guid.ToString() == "0ea578fa-99dc-45d5-9cc7-b294024283aa" || e.Guid.ToString() == "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d" || e.Guid.ToString() == "63eb8721-4610-463e-b75e-e69b53665df0"));
                            break;
                        case NewStructure.CANINO_DERECHOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "9b658121-c310-43d5-9d3f-6befa4bd4a22"));
                            break;
                        case NewStructure.CANINO_IZQUIERDOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "fd00806e-1aa8-479d-9e51-bb31f29bf781"));
                            break;
                        case NewStructure.CRESTA_DE_GALLIGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "f2586c1b-2e90-4339-905a-b2f89248437a"));
                            break;
                        case NewStructure.INCISIVO_INFERIOR_DERECHOGUID:
                            // The right and left lower incisors look up the same point Guid, so
                            // collecting both structures still yields that point once.
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "9b4de50a-02dc-4c49-bacb-4c767483d64e"));
                            break;
                        case NewStructure.INCISIVO_INFERIOR_IZQUIERDOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "9b4de50a-02dc-4c49-bacb-4c767483d64e"));
                            break;
                        case NewStructure.INCISIVO_SUPERIOR_DERECHOGUID:
                            // The right and left upper incisors also share one point Guid.
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "eb31b1bf-d934-4712-94c5-3aefc938c4d0"));
                            break;
                        case NewStructure.INCISIVO_SUPERIOR_IZQUIERDOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "eb31b1bf-d934-4712-94c5-3aefc938c4d0"));
                            break;
                        case NewStructure.MOLAR_INFERIOR_DERECHOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "7a3b25ef-f504-4230-852f-802bc04bc154"));
                            break;
                        case NewStructure.MOLAR_INFERIOR_IZQUIERDOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "9222ddce-3a5a-4123-a9e3-806610f44c7c"));
                            break;
                        case NewStructure.MOLAR_SUPERIOR_DERECHOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "983768f5-34cc-4583-b1df-511702d15c3e"));
                            break;
                        case NewStructure.MOLAR_SUPERIOR_IZQUIERDOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "c6cba763-0baf-463d-b371-3270c5df5377"));
                            break;
                        case NewStructure.NASAL_DERECHOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "c13358a1-5979-4395-9434-297b4d639428"));
                            break;
                        case NewStructure.NASAL_IZQUIERDOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "630027bf-71fa-421b-89ec-4f0bfb405846"));
                            break;
                        case NewStructure.ORBITA_DERECHAGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "a89907eb-e612-4954-b651-996127d42b99"));
                            break;
                        case NewStructure.ORBITA_IZQUIERDAGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "99b6be13-e7ef-4f12-b831-ed68e542e949"));
                            break;
                        case NewStructure.PROCESO_YUGAL_DERECHOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "52dc9518-291c-4954-bd6b-033a8db306eb"));
                            break;
                        case NewStructure.PROCESO_YUGAL_IZQUIERDOGUID:
                            listaDps.Add(NewDistinctivePoint.AllPoints[GuidProjection.Value].FirstOrDefault(e => e.Guid.ToString() == "ecaa902a-93bc-4815-898e-15ac3032443e"));
                            break;
                    }
                    // Merges the found points into the shared result.
                    foreach (var item in listaDps)
                    {
                        // Skips null entries left by FirstOrDefault when a point is absent from
                        // the projection. It also skips points already collected, so two
                        // structures that depend on one landmark yield it once; for example,
                        // collecting both lower incisor structures yields a single point.
                        if (item != null && !elementosTExaminados.Contains(item as T))
                        {
                            elementosTExaminados.Add(item as T);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
