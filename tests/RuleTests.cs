/*
 * Checks without a server the rules the jobs depend on: how conditions turn into XML-RPC domain
 * triples, how dotted include paths nest and pass CacheOnly down, and how records map between
 * XmlRpcStruct and entities in both directions.
 */
using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Helpers;
using com.evrivo.lib.OdooQuareVan.Models.Entities.Product;

namespace OdooQuareVan.Tests;

/// <summary>The rules the jobs rest on: conditions, includes and the mapping of Odoo records.</summary>
public class RuleTests
{
    [Fact]
    public void OdooCondition_FromAnExpression_SendsTheOdooFieldName()
    {
        // A property expression becomes its Odoo field name, CategoryId becoming categ_id, and the
        // operator becomes its Odoo text; with the value first, the triple keeps that order.
        Assert.Equal(new object[] { "categ_id", "in", new[] { 3 } }, new OdooCondition<Product>(p => p.CategoryId, OdooOperator.IN, new[] { 3 }).ToXmlRpcCondition());
        Assert.Equal(new object[] { "PF", "not ilike", "name" }, new OdooCondition<Product>("PF", OdooOperator.NOTLIKENOCASE, p => p.Name).ToXmlRpcCondition());
        // A navigation property such as ProductCategory has no field of its own and is refused
        // with an ArgumentException.
        Assert.Throws<ArgumentException>(() => new OdooCondition<Product>(p => p.ProductCategory, OdooOperator.EQUAL, 1));
        Assert.Equal(new object[] { "id", "=", 1 }, new OdooCondition<Product>(o => o.Id, OdooOperator.EQUAL, 1).ToXmlRpcCondition());
        Assert.Equal(new object[] { 1, "=", "id" }, new OdooCondition<Product>(1, OdooOperator.EQUAL, o => o.Id).ToXmlRpcCondition());
    }

    [Fact]
    public void OdooDataInclude_Build_NestsDottedPaths_AndHandsCacheOnlyDown()
    {
        // Paths are grouped by their first segment, in the order each first appears, so the two
        // Template paths share one include.
        var includes = OdooDataInclude.Build<Product>("Template.Variantes", "ProductCategory", "Template.AttributeLines.Values").ToList();

        Assert.Equal(["Template", "ProductCategory"], includes.Select(i => i.PropertyName));
        var template = includes[0];
        Assert.Equal(["Variantes", "AttributeLines"], template.SubInclusions.Select(i => i.PropertyName));
        var values = Assert.Single(template.SubInclusions[1].SubInclusions);
        Assert.Equal((typeof(ProductAttributeLine), "Values"), (values.ParentType, values.PropertyName));
        // Setting CacheOnly on a parent include reaches its grandchild.
        template.CacheOnly = true;
        Assert.True(values.CacheOnly);
    }

    [Fact]
    public void OdooEntityHelper_MapsRecordsBothWays()
    {
        var read = Assert.Single(OdooEntityHelper.FromXmlRpcStructArray<Product>([new XmlRpcStruct
        {
            // A many2one pair [7, "Tubes"] gives the id 7, false gives 0, the update timestamp
            // text is parsed to a DateTime, and an id array fills the id list.
            ["id"] = 4, ["name"] = "Tube", ["categ_id"] = new object[] { 7, "Tubes" }, ["product_tmpl_id"] = false,
            ["__last_update"] = "2026-01-02 03:04:05", ["bom_ids"] = new[] { 8, 9 }
        }]));
        Assert.Equal((4, "Tube", 7, 0), (read.Id, read.Name, read.CategoryId, read.TemplateId));
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), read.LastUpdate);
        Assert.Equal([8, 9], read.NomenclatureIds);

        // Only the named properties are sent, under Odoo names; Id is left out, and PartnerId,
        // which is unset, goes as false.
        var sent = new Product { Id = 4, Name = "Tube" }.ToXmlRpcStruct(false, "Id", "Name", "PartnerId");
        Assert.Equal(["name", "partner_id"], sent.Keys.Cast<string>().Order());
        Assert.Equal(false, sent["partner_id"]);
    }
}
