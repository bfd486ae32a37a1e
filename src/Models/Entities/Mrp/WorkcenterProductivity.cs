/*
 * Maps mrp.workcenter.productivity records: a start time and an optional end time on a work
 * center, with a loss reason and a company. Each JOIN id property is paired with a
 * Many2OneProperty that names it.
 */
using System;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous;
using com.evrivo.lib.OdooQuareVan.Helpers;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    [ModelName("mrp.workcenter.productivity")]
    public class WorkcenterProductivity : OdooWithoutNameEntity
    {
        /// <summary>
        /// Filled from the first element of the array Odoo returns for this link; any other shape
        /// leaves it 0.
        /// </summary>
        [ModelField("company_id", EOdooFielType.JOIN)]
        public int CompanyId { get; set; }

        [Many2OneProperty(nameof(CompanyId))]
        public Company Societe { get; set; }

        /// <summary>
        /// Nullable, so a false or unparsable date leaves it null.
        /// </summary>
        [ModelField("date_start", EOdooFielType.VALUE)]
        public DateTime? DateDebut { get; set; }

        [ModelField("loss_id", EOdooFielType.JOIN)]
        public int RaisonPerteId { get; set; }

        [Many2OneProperty(nameof(RaisonPerteId))]
        public WorkcenterProductivityLoss RaisonPerte { get; set; }

        [ModelField("workcenter_id", EOdooFielType.JOIN)]
        public int PosteTravailId { get; set; }

        [Many2OneProperty(nameof(PosteTravailId))]
        public Workcenter PosteTravail { get; set; }

        [ModelField("date_end", EOdooFielType.VALUE)]
        public DateTime? DateFin { get; set; }
    }

}
