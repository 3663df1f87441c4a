# Puts elements into a visualization: each argument "<POU>:<member>=<expression>,..." makes an element of the
# compiled POU whose members (which accept an expression) hold the expressions.
# Arguments: the visualization's guid, the application's guid, then the elements.
import sys, clr
clr.AddReference("_3S.ElreVia")
clr.AddReference("PELTELOR.ElreVia.VisualElem")
from System import Guid
from System.Collections.Generic import List
from _3S.ElreVia.Core import SystemInstances
from _3S.ElreVia.VisualElem import IVisualElemList, IVisualElem, IVisualElemInitData
from PELTELOR.ElreVia.VisualElem import GenericVisualElem

class Elements(IVisualElemList):
    def __init__(self, items):
        self.items = List[IVisualElem](items)
    @property
    def Count(self):
        return self.items.Count
    def __getitem__(self, index):
        return self.items[index]
    def GetEnumerator(self):
        return self.items.GetEnumerator()

class InitData(IVisualElemInitData):
    def __init__(self, signature, identifier, owner):
        self.signature, self.identifier, self.owner = signature, identifier, owner
    Signature = property(lambda self: self.signature)
    Identifier = property(lambda self: self.identifier)
    OwningObjectGuid = property(lambda self: self.owner)
    InitByDefault = property(lambda self: True)
    SubElementType = property(lambda self: None)

visu_guid, app_guid = Guid(sys.argv[1]), Guid(sys.argv[2])
handle = SystemInstances.Engine.Projects.PrimaryProject.Handle
context = SystemInstances.LanguageModelMgr.GetCompileContext(app_guid)
elements = []
for i, spec in enumerate(sys.argv[3:]):
    pou, values = spec.split(":", 1)
    elem = GenericVisualElem()
    elem.Init(InitData(context.GetSignature(pou), "E%d" % i, visu_guid))
    for assignment in values.split(","):
        member, expression = assignment.split("=", 1)
        elem.GetVisualElemMember(member).Value = expression
    elements.append(elem)
    print("%s: %s" % (elem.ElementName, values))
mo = SystemInstances.ObjectMgr.GetObjectToModify(handle, visu_guid)
mo.Object.VisualElemList = Elements(elements)
SystemInstances.ObjectMgr.SetObject(mo, True, None)
# The members hold expressions: their type nodes accept one (the compiler here gives variables no attributes).
for elem in SystemInstances.ObjectMgr.GetObjectToRead(handle, visu_guid).Object.VisualElemList:
    for node in elem.DescriptionTree.TypeNodes:
        if node.Value:
            node.Attributes.AddAttribute("ExpressionAllowed", "")
