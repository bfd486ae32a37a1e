#!/usr/bin/env python3
"""Stand-in for an Odoo server's external XML-RPC API (no Odoo server can be had here).

Python standard library only. Records live in memory and none are built in: every record comes from calls.
Serves /xmlrpc/2/common (authenticate) and /xmlrpc/2/object (execute_kw with search_read, create, write,
unlink and fields_get) on 127.0.0.1 only, with the few things Odoo does by itself that the library relies on.
"""
import argparse
import datetime
import re
from xmlrpc.client import Fault
from xmlrpc.server import MultiPathXMLRPCServer, SimpleXMLRPCDispatcher, SimpleXMLRPCRequestHandler

UID = 2

# Many2one fields (the entities' EOdooFielType.JOIN int properties) and their comodels.
MANY2ONE = {
    "product_id": "product.product", "product_tmpl_id": "product.template", "categ_id": "product.category",
    "uom_id": "uom.uom", "uom_po_id": "uom.uom", "product_uom": "uom.uom", "product_uom_id": "uom.uom",
    "x_studio_complexe": "x_complexe", "x_studio_conicite": "x_conicite", "x_studio_tete": "x_tete",
    "x_studio_decoupe": "x_decoupe", "x_studio_centilisation": "x_centilisation", "x_studio_gaufrage": "x_gaufrage",
    "x_studio_many2one_field_274tE": "product.product", "x_studio_article_outillage": "product.product",
    "x_studio_many2one_field_FPEDb": "sale.order.line",
    "partner_id": "res.partner", "owner_id": "res.partner", "company_id": "res.company",
    "attribute_id": "product.attribute", "product_attribute_value_id": "product.attribute.value",
    "attribute_line_id": "product.template.attribute.line",
    "location_id": "stock.location", "location_dest_id": "stock.location", "location_src_id": "stock.location",
    "production_location_id": "stock.location", "picking_type_id": "stock.picking.type",
    "raw_material_production_id": "mrp.production", "production_id": "mrp.production",
    "bom_id": "mrp.bom", "bom_line_id": "mrp.bom.line", "move_id": "stock.move",
    "workcenter_id": "mrp.workcenter", "operation_id": "mrp.routing.workcenter",
    "loss_id": "mrp.workcenter.productivity.loss",
}

# One2many fields: (model, field) -> (comodel, the comodel's field that points back, dotted through a many2one).
ONE2MANY = {
    ("product.template", "product_variant_ids"): ("product.product", "product_tmpl_id"),
    ("product.template", "attribute_line_ids"): ("product.template.attribute.line", "product_tmpl_id"),
    ("product.template", "bom_ids"): ("mrp.bom", "product_tmpl_id"),
    ("mrp.bom", "bom_line_ids"): ("mrp.bom.line", "bom_id"),
    ("mrp.bom", "operation_ids"): ("mrp.routing.workcenter", "bom_id"),
    ("mrp.bom", "byproduct_ids"): ("mrp.bom.byproduct", "bom_id"),
    ("mrp.production", "move_raw_ids"): ("stock.move", "raw_material_production_id"),
    ("mrp.production", "move_finished_ids"): ("stock.move", "production_id"),
    ("mrp.production", "workorder_ids"): ("mrp.workorder", "production_id"),
    ("mrp.production", "finished_move_line_ids"): ("stock.move.line", "move_id.production_id"),
}

MANY2MANY = {"value_ids", "product_template_variant_value_ids", "x_studio_contact_lie"}
NOT_STORED = {"display_name", "__last_update"}
LIKE = {"=like", "=ilike", "like", "ilike", "not like", "not ilike"}

DB = {}
NEXT_ID = {}


def table(model):
    return DB.setdefault(model, {})


def now():
    return datetime.datetime.now().strftime("%Y-%m-%d %H:%M:%S")


def display_name(record):
    return (record or {}).get("display_name") or (record or {}).get("name") or (record or {}).get("x_name") or ""


def one2many(model, record, field):
    """The one2many's (comodel, inverse) and the record holding it: a product reads its template's."""
    if (model, field) in ONE2MANY:
        return ONE2MANY[(model, field)], record
    if model == "product.product" and ("product.template", field) in ONE2MANY:
        return ONE2MANY[("product.template", field)], table("product.template").get(record.get("product_tmpl_id"), {})
    return None, record


def follow(model, record, path):
    """The id a dotted many2one path leads to from a record."""
    for field in path.split("."):
        value = record.get(field) or False
        model = MANY2ONE[field]
        record = table(model).get(value, {})
    return value


def read(model, record, field):
    if field == "display_name":
        return display_name(record)
    relation, holder = one2many(model, record, field)
    if relation:
        comodel, inverse = relation
        return [r["id"] for r in sorted(table(comodel).values(), key=lambda r: r["id"])
                if holder.get("id") and follow(comodel, r, inverse) == holder["id"]]
    value = record.get(field, False)
    if field in MANY2ONE:
        return [value, display_name(table(MANY2ONE[field]).get(value))] if value else False
    return False if value is None else value


def like(value, op, pattern):
    if not isinstance(value, str):
        return False
    if not op.startswith("="):
        pattern = "%" + pattern + "%"
    regex = "".join(".*" if c == "%" else "." if c == "_" else re.escape(c) for c in pattern)
    found = re.fullmatch(regex, value, re.DOTALL | (re.IGNORECASE if "ilike" in op else 0)) is not None
    return not found if op.startswith("not") else found


def compare(value, op, right):
    if op in LIKE:
        return like(value, op, right)
    if isinstance(value, list):
        if op == "in":
            return bool(set(value) & set(right))
        if op == "not in":
            return not set(value) & set(right)
        if right is False:
            return (not value) == (op == "=")
        return (right in value) == (op == "=")
    try:
        return {
            "=": lambda: value == right, "!=": lambda: value != right, "<>": lambda: value != right,
            "<": lambda: value < right, "<=": lambda: value <= right,
            ">": lambda: value > right, ">=": lambda: value >= right,
            "in": lambda: value in right, "not in": lambda: value not in right,
        }[op]()
    except TypeError:
        return False


def leaf(model, record, term):
    left, op, right = term
    if not isinstance(left, str):
        return compare(left, op, right)
    value = read(model, record, left)
    if left in MANY2ONE:
        value = (value[1] if value else False) if op in LIKE and isinstance(right, str) else (value[0] if value else False)
    return compare(value, op, right)


def matches(model, record, domain):
    def parse(i):
        token = domain[i]
        if token == "!":
            term, i = parse(i + 1)
            return (lambda r: not term(r)), i
        if token in ("&", "|"):
            first, i = parse(i + 1)
            second, i = parse(i)
            if token == "&":
                return (lambda r: first(r) and second(r)), i
            return (lambda r: first(r) or second(r)), i
        return (lambda r: leaf(model, r, token)), i + 1

    terms, i = [], 0
    while i < len(domain):
        term, i = parse(i)
        terms.append(term)
    return all(term(record) for term in terms)


def assign(model, record, vals):
    for field, value in vals.items():
        if field not in ("id", "__last_update") and not one2many(model, record, field)[0]:
            record[field] = value
    record["__last_update"] = now()


def create(model, vals):
    NEXT_ID[model] = NEXT_ID.get(model, 0) + 1
    record = {"id": NEXT_ID[model]}
    assign(model, record, vals)
    if model == "product.product" and not record.get("product_tmpl_id"):
        record["product_tmpl_id"] = create("product.template", {"name": record.get("name", False)})
    table(model)[record["id"]] = record
    if model == "product.template.attribute.line":
        add_variants(record)
    return record["id"]


def add_variants(line):
    """For each new value of an attribute line: its product.template.attribute.value, and a variant for it."""
    template_id = line.get("product_tmpl_id")
    known = {r.get("product_attribute_value_id") for r in table("product.template.attribute.value").values()
             if r.get("attribute_line_id") == line["id"]}
    for value_id in line.get("value_ids") or []:
        if value_id in known:
            continue
        value = table("product.attribute.value").get(value_id, {})
        ptav = create("product.template.attribute.value", {
            "name": value.get("name", False), "product_tmpl_id": template_id,
            "product_attribute_value_id": value_id, "attribute_line_id": line["id"]})
        variants = [p for p in table("product.product").values() if p.get("product_tmpl_id") == template_id]
        free = [p for p in variants if not p.get("product_template_variant_value_ids")]
        if free:
            assign("product.product", free[0], {"product_template_variant_value_ids": [ptav]})
        else:
            copy = {k: v for k, v in (variants[0] if variants else {}).items() if k != "id"}
            copy.update(product_tmpl_id=template_id, product_template_variant_value_ids=[ptav])
            create("product.product", copy)


def write(model, ids, vals):
    for record_id in ids:
        record = table(model)[record_id]
        assign(model, record, vals)
        if model == "product.template.attribute.line":
            add_variants(record)
    return True


def unlink(model, ids):
    for record_id in ids:
        table(model).pop(record_id, None)
    return True


def search_read(model, domain, fields=None, **_):
    result = []
    for record in sorted(table(model).values(), key=lambda r: r["id"]):
        if matches(model, record, domain):
            names = fields or list(record)
            result.append({"id": record["id"], **{f: read(model, record, f) for f in names}})
    return result


def field_type(model, field, value):
    if field in MANY2ONE:
        return "many2one"
    if one2many(model, {}, field)[0]:
        return "one2many"
    if field in MANY2MANY:
        return "many2many"
    return {bool: "boolean", int: "integer", float: "float"}.get(type(value), "char")


def fields_get(model, **_):
    fields = {}
    for record in table(model).values():
        for field, value in record.items():
            fields.setdefault(field, field_type(model, field, value))
    for (owner, field) in ONE2MANY:
        if owner == model or (model == "product.product" and owner == "product.template"):
            fields[field] = "one2many"
    return {f: {"type": t, "string": f, "store": f not in NOT_STORED, "readonly": False} for f, t in fields.items()}


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8069)
    parser.add_argument("--db", default="odoo")
    parser.add_argument("--login", default="admin")
    parser.add_argument("--password", default="admin")
    args = parser.parse_args()

    def authenticate(db, login, password, env=None):
        return UID if (db, login, password) == (args.db, args.login, args.password) else False

    def execute_kw(db, uid, password, model, method, params=(), kwargs=None):
        if (db, uid, password) != (args.db, UID, args.password):
            raise Fault(3, "Access Denied")
        methods = {"search_read": search_read, "create": create, "write": write, "unlink": unlink,
                   "fields_get": fields_get}
        if method not in methods:
            raise Fault(1, f"method {method} is not served by this stand-in")
        return methods[method](model, *params, **(kwargs or {}))

    class Handler(SimpleXMLRPCRequestHandler):
        rpc_paths = ("/xmlrpc/2/common", "/xmlrpc/2/object")

    server = MultiPathXMLRPCServer(("127.0.0.1", args.port), requestHandler=Handler, logRequests=False)
    for path, function in (("/xmlrpc/2/common", authenticate), ("/xmlrpc/2/object", execute_kw)):
        dispatcher = SimpleXMLRPCDispatcher()
        dispatcher.register_function(function, function.__name__)
        server.add_dispatcher(path, dispatcher)
    print(f"Odoo stand-in on http://127.0.0.1:{args.port}", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
