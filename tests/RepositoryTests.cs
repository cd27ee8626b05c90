/*
 * Checks each repository and query operation against a MySQL database reached through SYNONOR_DB
 * or a local default. That database must hold tables Person and Tag and procedures GetPerson,
 * FindPersons, AddPerson, UpdatePerson and DeletePerson. xUnit gives each test a new instance
 * whose constructor empties both tables, so a test sees only the rows it adds. Store seeds Person
 * rows and returns them with their assigned Ids.
 */
using MySqlConnector;
using synoNor.Db;
using synoNor.Db.Entities;
using synoNor.Repository.Concrete;
using synoNor.Repository.Interface;
using Xunit;

namespace synoNor.Repository.Tests
{
    public class Person : EntityBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Tag : EntityBase
    {
        /// <summary>
        /// Guid key, set by the caller before adding, since the insert sends Id as it is given.
        /// </summary>
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Runs every job against the tables and procedures of db/schema.sql; the tests of one class
    /// run one at a time, each on emptied tables.
    /// </summary>
    public class RepositoryTests
    {
        private readonly IGenericRepositoryAsync<Person> people;
        private readonly IGenericRepositoryAsync<Tag> tags;
        private readonly IGenericQueryRepositoryAsync queries;

        public RepositoryTests()
        {
            var connectionString = Environment.GetEnvironmentVariable("SYNONOR_DB") ?? "Server=localhost;Database=synonor;User ID=synonor;Password=synonor";
            var context = new DbContext(new MySqlConnection(connectionString));
            people = new GenericRepositoryAsync<Person>(context);
            tags = new GenericRepositoryAsync<Tag>(context);
            queries = new GenericQueryRepositoryAsync(context);
            // Wait blocks because a constructor cannot await; emptying both tables here gives
            // every test empty tables.
            people.DeleteAllAsync().Wait();
            tags.DeleteAllAsync().Wait();
        }

        private async Task<List<Person>> Store(params string[] names)
        {
            await people.AddAsync(names.Select(name => new Person { Name = name }));
            // Returned in Id order, so stored[i] is the i-th name added when Ids grow with
            // insertion, which the tests below assume.
            return (await people.GetAllAsync()).OrderBy(person => person.Id).ToList();
        }

        private static ProcedureParameters Parameters(string name, object value)
        {
            var parameters = new ProcedureParameters();
            parameters.Add(name, value);
            return parameters;
        }

        [Fact]
        public async Task GetsByIntKeyOrNull()
        {
            var stored = await Store("Ada", "Grace");
            Assert.Equal("Grace", (await people.GetAsync(stored[1].Id)).Name);
            // stored[1] has the highest Id, so one above it matches no row and GetAsync gives
            // null.
            Assert.Null(await people.GetAsync(stored[1].Id + 1));
        }

        [Fact]
        public async Task GetsByGuidKey()
        {
            var id = Guid.NewGuid();
            // Two tags, so the lookup must pick the row with the given key out of more than one.
            await tags.AddAsync(new[] { new Tag { Id = Guid.NewGuid(), Name = "a" }, new Tag { Id = id, Name = "b" } });
            Assert.Equal("b", (await tags.GetAsync(id)).Name);
        }

        [Fact]
        public async Task ListsAllAndThosePredicateSelects()
        {
            await Store("Ada", "Grace", "Alan");
            Assert.Equal(3, (await people.GetAllAsync()).Count());
            // Order sorts the names because GetAllAsync does not fix an order.
            Assert.Equal(new[] { "Ada", "Alan" }, (await people.GetAllAsync(p => p.Name.StartsWith("A"))).Select(p => p.Name).Order());
        }

        [Fact]
        public async Task AddsOneAndSeveral()
        {
            Assert.True(await people.AddAsync(new Person { Name = "Ada" }));
            Assert.True(await people.AddAsync(new[] { new Person { Name = "Grace" }, new Person { Name = "Alan" } }));
            // Sorting by Id restores the order of adding: the single entity first, then the pair.
            Assert.Equal(new[] { "Ada", "Grace", "Alan" }, (await people.GetAllAsync()).OrderBy(p => p.Id).Select(p => p.Name));
        }

        [Fact]
        public async Task UpdatesOneAndSeveralButNotUnstored()
        {
            var stored = await Store("Ada", "Grace");
            stored[0].Name = "Ada L";
            // The single-entity update goes through the same per-entity path as the list update
            // below.
            Assert.True(await people.UpdateAsync(stored[0]));
            stored[0].Name = "Ada King";
            stored[1].Name = "Grace H";
            Assert.True(await people.UpdateAsync(stored));
            Assert.Equal(new[] { "Ada King", "Grace H" }, (await people.GetAllAsync()).OrderBy(p => p.Id).Select(p => p.Name));
            // No row has this Id, so the update affects 0 of 1 rows and returns false.
            Assert.False(await people.UpdateAsync(new Person { Id = stored[1].Id + 1, Name = "Nobody" }));
        }

        [Fact]
        public async Task DeletesSelectedNoneOrAll()
        {
            await Store("Ada", "Grace", "Alan");
            Assert.True(await people.DeleteAsync(p => p.Name == "Ada"));
            // The predicate selects no row, so nothing is deleted and the result is false.
            Assert.False(await people.DeleteAsync(p => p.Name == "Nobody"));
            Assert.Equal(new[] { "Alan", "Grace" }, (await people.GetAllAsync()).Select(p => p.Name).Order());
            // True because two rows remain to delete.
            Assert.True(await people.DeleteAllAsync());
            Assert.Empty(await people.GetAllAsync());
        }

        [Fact]
        public async Task CountsAllAndThosePredicateSelects()
        {
            await Store("Ada", "Grace", "Alan");
            Assert.Equal(3, await people.CountAsync());
            Assert.Equal(1, await people.CountAsync(p => p.Name == "Grace"));
        }

        [Fact]
        public async Task ReadsThroughProcedures()
        {
            var stored = await Store("Ada", "Grace", "Ada");
            Assert.Equal("Grace", (await queries.GetAsync<Person>("GetPerson", Parameters("p_Id", stored[1].Id))).Name);
            // Both rows with the repeated name come back; their Ids are sorted to compare with the
            // first and third stored rows.
            Assert.Equal(new[] { stored[0].Id, stored[2].Id }, (await queries.GetAllAsync<Person>("FindPersons", Parameters("p_Name", "Ada"))).Select(p => p.Id).Order());
        }

        [Fact]
        public async Task WritesThroughProceduresReturningRowsAffected()
        {
            Assert.Equal(1, await queries.AddAsync("AddPerson", Parameters("p_Name", "Ada")));
            // Single also checks that the procedure added exactly one row.
            var id = (await people.GetAllAsync()).Single().Id;
            var parameters = Parameters("p_Id", id);
            parameters.Add("p_Name", "Grace");
            Assert.Equal(1, await queries.UpdateAsync("UpdatePerson", parameters));
            Assert.Equal("Grace", (await people.GetAsync(id)).Name);
            Assert.Equal(1, await queries.DeleteAsync("DeletePerson", Parameters("p_Id", id)));
            Assert.Equal(0, await people.CountAsync());
        }

        [Fact]
        public async Task ExecutesQueryReturningRowsAffected()
        {
            // One statement inserting two rows reports 2 affected rows.
            Assert.Equal(2, await queries.ExecuteQueryAsync("INSERT INTO Person (Name) VALUES ('Ada'), ('Grace')"));
            Assert.Equal(2, await people.CountAsync());
        }

        [Fact]
        public async Task ExecutesQueryWithParametersMappingRows()
        {
            await Store("Ada", "Grace");
            // The anonymous object's Name property binds @Name.
            var rows = await queries.ExecuteQueryAsync<Person>("SELECT * FROM Person WHERE Name = @Name", new { Name = "Grace" });
            Assert.Equal("Grace", rows.Single().Name);
        }

        [Fact]
        public async Task UnknownProcedureFailsWithDatabaseError()
        {
            var error = await Assert.ThrowsAsync<MySqlException>(() => queries.GetAsync<Person>("NoSuchProcedure", new ProcedureParameters()));
            // Besides the exception type, the error code ties the failure to the missing
            // procedure.
            Assert.Equal(MySqlErrorCode.StoredProcedureDoesNotExist, error.ErrorCode);
        }
    }
}
