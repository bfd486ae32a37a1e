/*
 * Maps one operation of a bill of materials (mrp.routing.workcenter), naming the work centre it
 * runs on along with its timing fields. It refers back to its bill only through NomenclatureId.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    [ModelName("mrp.routing.workcenter")]
    public class RoutingWorkcenter : OdooEntity
    {
        [ModelField("workcenter_id", EOdooFielType.JOIN)]
        public int WorkcenterId { get; set; }
        [Many2OneProperty("WorkcenterId")]
        public Workcenter Workcenter { get; set; }
        [ModelField("sequence", EOdooFielType.VALUE)]
        public int Sequence { get; set; }
        /// <summary>
        /// CalculDuree holds the time_mode selection key. DureeParDefaut reads the manual cycle
        /// time and Duree the time_cycle field.
        /// </summary>
        [ModelField("time_mode", EOdooFielType.VALUE)]
        public string CalculDuree { get; set; }
        [ModelField("time_cycle_manual", EOdooFielType.VALUE)]
        public double DureeParDefaut { get; set; }
        [ModelField("time_cycle", EOdooFielType.VALUE)]
        public double Duree { get; set; }
        [ModelField("x_studio_cadence", EOdooFielType.VALUE)]
        public int Cadence { get; set; }
        [ModelField("x_studio_temps_de_preparation", EOdooFielType.VALUE)]
        public double TempsPreparation{ get; set; }
        [ModelField("bom_id", EOdooFielType.JOIN)]
        public int NomenclatureId { get; set; }
    }
}
