// The API stand-in's data file: the catalogue, discount codes, slides, about-us text, messages and
// settings that the platform would hold.
using System.Text.Json;

namespace CaldaTec.ApiStub
{
    public class Catalogue
    {
        public Dictionary<string, JsonElement> Settings { get; set; }
        public int DevicesPerAccount { get; set; }
        public JsonElement AboutUs { get; set; }
        public List<Category> Categories { get; set; }
        public List<Node> Courses { get; set; }
        public List<Discount> Discounts { get; set; }
        public Dictionary<string, JsonElement> Slides { get; set; }
        public JsonElement Messages { get; set; }

        public long Setting(string name) => long.Parse(Settings[name].ToString());

        public static Catalogue Load(string path)
        {
            var catalogue = JsonSerializer.Deserialize<Catalogue>(File.ReadAllText(path),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            foreach (var course in catalogue.Courses) course.Link(null);
            return catalogue;
        }
    }

    public class Category
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }

    public class Discount
    {
        public string Code { get; set; }
        public string ProductUuid { get; set; }
        public int Percent { get; set; }
    }

    /// <summary>
    /// A course, class, sub-class or file. A node with Media is a file; a class's other children are
    /// sub-classes. A class or sub-class without a price of its own has its parent's.
    /// </summary>
    public class Node
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public long? Price { get; set; }
        public int Sort { get; set; }
        public string Category { get; set; }
        public string Media { get; set; }
        public string Time { get; set; }
        public JsonElement? Slider { get; set; }
        public List<Node> Children { get; set; } = new List<Node>();

        public Node Parent { get; private set; }

        public bool IsFile => Media != null;

        /// <summary>"1" a course, "2" a class, "3" a sub-class, "4" a file.</summary>
        public string Type => IsFile ? "4" : Parent == null ? "1" : Parent.Parent == null ? "2" : "3";

        public long ListPrice => Price ?? Parent?.ListPrice ?? 0;

        public IEnumerable<Node> SelfAndAncestors()
        {
            for (var node = this; node != null; node = node.Parent) yield return node;
        }

        public IEnumerable<Node> SelfAndDescendants() => Children.SelectMany(child => child.SelfAndDescendants()).Prepend(this);

        internal void Link(Node parent)
        {
            Parent = parent;
            foreach (var child in Children) child.Link(this);
        }
    }
}
