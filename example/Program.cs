/*
 * Builds one context on a MySQL connection from SYNONOR_DB or a local default. It stores any
 * command-line arguments as new people, prints every person in Id order and prints how many names
 * start with A. Then, if any rows exist, it reads the highest-Id person back through the GetPerson
 * procedure.
 */
using MySqlConnector;
using synoNor.Db;
using synoNor.Db.Entities;
using synoNor.Repository.Concrete;

// Adds the names given, lists and counts the stored people, and reads one back through a procedure.
var connectionString = Environment.GetEnvironmentVariable("SYNONOR_DB") ?? "Server=localhost;Database=synonor;User ID=synonor;Password=synonor";
var context = new DbContext(new MySqlConnection(connectionString));
var people = new GenericRepositoryAsync<Person>(context);
var queries = new GenericQueryRepositoryAsync(context);

if (args.Length > 0)
{
    Console.WriteLine($"Added {string.Join(", ", args)}: {await people.AddAsync(args.Select(name => new Person { Name = name }))}");
}

var all = (await people.GetAllAsync()).OrderBy(person => person.Id).ToList();
foreach (var person in all)
{
    Console.WriteLine($"{person.Id}: {person.Name}");
}

// The predicate is applied in memory after every row has been read, not in SQL.
Console.WriteLine($"Names starting with A: {await people.CountAsync(person => person.Name.StartsWith("A"))}");

if (all.Count > 0)
{
    var parameters = new ProcedureParameters();
    // all is sorted by Id, so its last element holds the highest Id.
    parameters.Add("p_Id", all[^1].Id);
    var last = await queries.GetAsync<Person>("GetPerson", parameters);
    Console.WriteLine($"GetPerson {last.Id}: {last.Name}");
}

public class Person : EntityBase
{
    public int Id { get; set; }
    public string Name { get; set; }
}
