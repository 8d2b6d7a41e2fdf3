-- Data that the program needs at its first start; runs once, after EF Core has created the Identity tables.
INSERT INTO AspNetRoles (Id, Name, NormalizedName, ConcurrencyStamp) VALUES
    ('1', 'Administrators', 'ADMINISTRATORS', '1'),
    ('2', 'Firma', 'FIRMA', '2'),
    ('3', 'Lehrer', 'LEHRER', '3');
