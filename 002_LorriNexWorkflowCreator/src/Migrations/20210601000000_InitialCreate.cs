/*
 * Builds the SQLite schema for workflow data. Up creates four tables, each keyed by an
 * autoincrementing integer Id, and links each People row to a Workflows row through WorkflowId.
 * Down drops all four tables again. ConvertedFiles pairs an original path with a converted path.
 * DocSign holds a document id, a sign reason and a template number. Booleans are stored as INTEGER
 * and the single date column as TEXT, which are the column types SQLite uses for them.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using LorriNex.WorkflowCreator.Data;

namespace LorriNex.WorkflowCreator.Migrations
{
    /// <summary>
    /// Creates the schema that WorkflowCreatorDbContextModelSnapshot describes.
    /// </summary>
    [DbContext(typeof(WorkflowCreatorDbContext))]
    [Migration("20210601000000_InitialCreate")]
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Creation order matters only for People. It must come after Workflows because its foreign
        /// key names that table; the other three tables have no links.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both path columns are NOT NULL, so a row cannot be saved without both its original
            // and its converted path.
            migrationBuilder.CreateTable(
                name: "ConvertedFiles",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ConvertedFilePath = table.Column<string>(type: "TEXT", nullable: false),
                    OriginalFilePath = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_ConvertedFiles", x => x.Id));

            // DocId is a plain integer with no foreign key, so the database never checks it
            // against another table.
            migrationBuilder.CreateTable(
                name: "DocSign",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DocId = table.Column<int>(type: "INTEGER", nullable: false),
                    SignReason = table.Column<string>(type: "TEXT", nullable: false),
                    Template = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_DocSign", x => x.Id));

            // DueDateField is the only nullable column in Workflows, so every other value must be
            // supplied on insert.
            migrationBuilder.CreateTable(
                name: "Workflows",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    AutoRemindField = table.Column<int>(type: "INTEGER", nullable: false),
                    AutoSignWherePossible = table.Column<int>(type: "INTEGER", nullable: false),
                    Completed = table.Column<bool>(type: "INTEGER", nullable: false),
                    DocField = table.Column<string>(type: "TEXT", nullable: false),
                    DocNameField = table.Column<string>(type: "TEXT", nullable: false),
                    DueDateField = table.Column<DateTime>(type: "TEXT", nullable: true),
                    ExtensionField = table.Column<int>(type: "INTEGER", nullable: false),
                    FilePath = table.Column<string>(type: "TEXT", nullable: false),
                    MessageField = table.Column<string>(type: "TEXT", nullable: false),
                    PriorityField = table.Column<int>(type: "INTEGER", nullable: false),
                    SignReason = table.Column<string>(type: "TEXT", nullable: false),
                    SlaField = table.Column<int>(type: "INTEGER", nullable: false),
                    TemplateId = table.Column<int>(type: "INTEGER", nullable: false),
                    UsesTemplate = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_Workflows", x => x.Id));

            // People's column names match the fields of WorkflowStepRequest. The exceptions are
            // the two nullable JSON text columns, TagName and WorkflowId, which have no
            // counterpart there.
            migrationBuilder.CreateTable(
                name: "People",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ActionField = table.Column<int>(type: "INTEGER", nullable: false),
                    CellField = table.Column<string>(type: "TEXT", nullable: false),
                    DocIDField = table.Column<int>(type: "INTEGER", nullable: false),
                    DocumentTagFieldInfoJson = table.Column<string>(type: "TEXT", nullable: true),
                    DocumentTagTextFieldInfoJson = table.Column<string>(type: "TEXT", nullable: true),
                    EmailField = table.Column<string>(type: "TEXT", nullable: false),
                    FirstNameField = table.Column<string>(type: "TEXT", nullable: false),
                    LastNameField = table.Column<string>(type: "TEXT", nullable: false),
                    ProxyAllowedField = table.Column<int>(type: "INTEGER", nullable: false),
                    TagName = table.Column<string>(type: "TEXT", nullable: false),
                    WorkflowId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_People", x => x.Id);
                    // Cascade delete means that removing a Workflows row also removes every People
                    // row whose WorkflowId points at it.
                    table.ForeignKey(
                        name: "FK_People_Workflows_WorkflowId",
                        column: x => x.WorkflowId,
                        principalTable: "Workflows",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index serves lookups of a workflow's people, including the lookup the cascade
            // runs when a workflow is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_People_WorkflowId",
                table: "People",
                column: "WorkflowId");
        }

        /// <summary>
        /// People is dropped before Workflows so that no table is dropped while another still
        /// refers to it. ConvertedFiles and DocSign have no links and can go in any order.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "ConvertedFiles");
            migrationBuilder.DropTable(name: "DocSign");
            migrationBuilder.DropTable(name: "People");
            migrationBuilder.DropTable(name: "Workflows");
        }
    }
}
